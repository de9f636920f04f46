/*
 * Turns one Message into entries of a caller-passed list, returning a bool.
 */
namespace com.bravoro.zendetro.message
{
    using com.bravoro.zendetro.commons.connection;
    using System.Collections;

    public interface IMessageTransformator
    {
        bool TransformMessage(Message msg, ref ArrayList list);
    }
}
