namespace TDM
{
    using System;
    using System.Runtime.InteropServices;

    internal class TDataMaster : ITDataMaster
    {
#if UNITY_IOS
		 internal const string LibName = "__Internal";
#else
        internal const string LibName = "TDataMaster";
#endif

        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr
        tdm_get_uid();

        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_set_log(int level);

        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_set_user([MarshalAs(UnmanagedType.LPArray)] byte[] data, int len);

        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_event([MarshalAs(UnmanagedType.LPStr)]string eventName, [MarshalAs(UnmanagedType.LPArray)] byte[] data, int len);


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_login([MarshalAs(UnmanagedType.LPArray)] byte[] data, int len);
        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void tdm_report_logout();


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_pay([MarshalAs(UnmanagedType.LPStr)] string orderID,[MarshalAs(UnmanagedType.LPStr)] string itemID, int itemAmount, int itemSum, int payChannel,
                       double expense, [MarshalAs(UnmanagedType.LPStr)] string currencyType, [MarshalAs(UnmanagedType.LPStr)] string scene);


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_buy([MarshalAs(UnmanagedType.LPStr)] string itemID, int itemAmount, int itemSum, [MarshalAs(UnmanagedType.LPStr)] string sourceItem,
                       int sourceAmount, int sourceRemain, [MarshalAs(UnmanagedType.LPStr)] string scene);


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_consume([MarshalAs(UnmanagedType.LPStr)] string itemID, int itemAmount, int itemRemain, [MarshalAs(UnmanagedType.LPStr)] string scene);


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_reward([MarshalAs(UnmanagedType.LPStr)] string itemID, int itemAmount, int itemSum, [MarshalAs(UnmanagedType.LPStr)] string scene);


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_report_upgrade(int level, [MarshalAs(UnmanagedType.LPStr)] string scene);


        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_task_begin([MarshalAs(UnmanagedType.LPStr)] string taskID);



        [DllImport(LibName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void
        tdm_task_end([MarshalAs(UnmanagedType.LPStr)] string taskID, bool result, [MarshalAs(UnmanagedType.LPStr)] string extendInfo);


        public override string GetTDMUID()
        {

            IntPtr p = tdm_get_uid();

            string uid = Marshal.PtrToStringAnsi(p);

            return uid;

        }

        public override void SetLogLevel(TLogPriority level)
        {
            TLog.Level = level;
            tdm_set_log((int)level);
        }

        public override void SetUserInfo(UserInfo info)
        {
            if(null == info){

                return;
            }

            byte[] data;

            info.Encode(out data);
            if(null != data){

                tdm_set_user(data, data.Length);

            }
        }

        public override void ReportEvent(string eventName, CustomInfo eventInfo)
        {
            if(null == eventInfo){

                return;
            }

            byte[] data;

            eventInfo.Encode(out data);
            if(null != data){

                tdm_report_event(eventName, data, data.Length);

            }
        }


        public override void ReportLogin(UserInfo info)
        {
            if(null == info){

                return;
            }

            byte[] data;

            info.Encode(out data);
            if(null != data){

                tdm_report_login(data, data.Length);

            }

        }


        public override void ReportLogout()
        {
            tdm_report_logout();
        }


        public override void ReportPay(string orderID, string itemID, int itemAmount, int itemSum, int payChannel,
                                       double expense, string currencyType, string scene)
        {

            tdm_report_pay(orderID, itemID, itemAmount, itemSum, payChannel, expense, currencyType, scene);


        }

        public override void ReportBuy(string itemID, int itemAmount, int itemSum, string sourceItem, int sourceAmount, int sourceRemain, string scene) {

            tdm_report_buy(itemID, itemAmount, itemSum, sourceItem, sourceAmount, sourceRemain, scene);

        }

        public override void ReportConsume(string itemID, int itemAmount, int itemRemain, string scene)
        {
            tdm_report_consume(itemID, itemAmount, itemRemain, scene);

        }


        public override void ReportReward(string itemID, int itemAmount, int itemSum, string scene)
        {
            tdm_report_reward(itemID, itemAmount, itemSum, scene);

        }


        public override void ReportUpgrade(int level, string scene)
        {
            tdm_report_upgrade(level, scene);

        }


        public override void TaskBegin(string taskID)
        {
            tdm_task_begin(taskID);
        }


        public override void TaskEnd(string taskID, bool result, string extendInfo = "")
        {
            tdm_task_end(taskID, result, extendInfo);
        }



    }
}
