/*
 * Defines a message body that passes action code 0 to its base class and writes and reads no
 * fields of its own.
 */
using System;

namespace GCloud
{
    public class Action : ActionBufferBase
    {
        public Action()
            : base(0)
        {

        }

        public override void WriteTo(ApolloBufferWriter writer)
        {
        }

        public override void ReadFrom(ApolloBufferReader reader)
        {
        }
    }
}
