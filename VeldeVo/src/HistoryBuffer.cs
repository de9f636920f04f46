/*
 * Adds no members; all its behaviour comes from DataBuffer.
 */
using CommonLib.Net;

namespace VeldeVo
{
    public class HistoryBuffer : DataBuffer
    {
    }
}
