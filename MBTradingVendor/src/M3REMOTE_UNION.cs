/*
 * Empty base that lets M3_BLOCK's Union slot hold any derived payload.
 */
using CommonLib.Net;

namespace DalriRia
{
    public abstract class M3REMOTE_UNION : BaseStruct
    {
    }
}
