/*
 * Stores a handle together with the service and topic names passed to its constructor. The channel
 * stays 0 and the data stays null, since nothing here assigns them.
 */
using System;
using System.Runtime;
using System.Resources;


using Quadaria.Utilities;

namespace com.bravoro.zendetro.export.Dde
{
	internal sealed class DdeLink
	{
        private int channel;
        private IntPtr handle = IntPtr.Zero;
        private string service = "";
        private string topic = "";
        private Object data;

        public DdeLink(IntPtr handle, string service, string topic)
		{
            this.handle = handle;
            this.service = service;
            this.topic = topic;
		}
	}
}
