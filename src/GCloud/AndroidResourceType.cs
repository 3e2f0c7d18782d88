/*
 * Holds the Android resource type names accepted for id lookups and checks a given type name
 * against them.
 */
namespace GCloud
{
    class AndroidResourceType
    {

        /**
		 * Id，界面上视图的Id，比如Button的id.
		 */
        public const string ID = "id";

        /**
         * 布局，比如layout中的main.xml
         */
        public const string Layout = "layout";

        /**
         * drawable目录下的背景图，比如drawable/icon.png中的icon.
         */
        public const string Drawable = "drawable";

        /**
         * 菜单，menu目录下的菜单
         */
        public const string Menu = "menu";

        /**
         * 字符串，value目录下strings.xml中的字符串
         */
        public const string String = "string";

        /**
         * 样式，value目录下的style.xml中的样式
         */
        public const string Style = "style";

        /// <summary>
        /// Matches by exact, case-sensitive string equality. For example, "id" and "layout" pass,
        /// while "Layout", an unlisted type such as "color", or null all return false.
        /// </summary>
        public static bool Valied(string typeName)
        {
            if (typeName == AndroidResourceType.ID
                || typeName == AndroidResourceType.Layout
                || typeName == AndroidResourceType.Drawable
                || typeName == AndroidResourceType.Menu
                || typeName == AndroidResourceType.String
                || typeName == AndroidResourceType.Style)
            {
                return true;
            }
            return false;
        }
    }

}
