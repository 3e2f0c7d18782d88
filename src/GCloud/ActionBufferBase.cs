/**
 * @file ActionBufferBase.cs
 * @version 2.0.0
 * @section DESCRIPTION
 * <p>TLV消息体基类</p>
 */
using GCloud;
using System;

namespace GCloud
{
    public abstract class ActionBufferBase : ApolloBufferBase
    {
        protected ActionBufferBase() { }
        protected ActionBufferBase(int action)
        {
            this.action = action;
        }
        public int Action
        {
            get { return action; }
            protected set { action = value; }
        }
        /// <summary>
        /// Writes the action code as an int, in the same order that BeforeDecode reads it back into
        /// the same field.
        /// </summary>
        protected override void BeforeEncode(ApolloBufferWriter writer)
        {
            writer.Write(this.Action);
        }

        protected override void BeforeDecode(ApolloBufferReader reader)
        {
            // Reads into the backing field, because a property cannot be passed by ref.
            reader.Read(ref action);
        }

        private int action;
    }
}
