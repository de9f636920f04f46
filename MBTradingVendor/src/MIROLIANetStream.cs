/*
 * Wraps a text-mode network stream so that every connect, write, state change, disconnect and
 * dispose call is logged on entry, and logged again with the exception message if it throws. All
 * of these overrides rethrow after logging, except Connect(address, port), which reports a failure
 * as a false result. Incoming text is split into newline-terminated lines. Each line is removed
 * from the stream's buffer and handed to the BufferedProcessor assigned through Proc, when one is
 * set.
 */
namespace DalriRia {
    using System;
    using System.Text;
    using System.Net;

    using CommonLib;
    using CommonLib.Net;

    using com.bravoro.zendetro.util;
    using Utils = com.bravoro.zendetro.util.Utils;

    public class MIROLIANetStream: NetworkStream {
        /// <summary>
        /// Both base labels are built from name, one ending in READER and the other in WRITER, with
        /// no separator between name and the suffix.
        /// </summary>
        public MIROLIANetStream(String name): base("MIROLIANetStream::" + name + "READER", "MIROLIANetStream::" + name + "WRITER") {
            TextMode = true;
        }

        /// <summary>
        /// Receives every complete non-empty line; while it is null, lines are still cut from the
        /// buffer but are dropped.
        /// </summary>
        private BufferedProcessor bufferedProcessor_;
        public BufferedProcessor Proc {
            get { return bufferedProcessor_; }
            set { bufferedProcessor_ = value; }
        }

        public override Boolean Connect() {
            Utils.log("MIROLIANetStream.Connect()");
            try {
                return base.Connect();
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Connect() has thrown {0} ", ex.Message);
                throw ex;

            }
        }
        public override Boolean Connect(String address, Int32 port) {
            Utils.log("MIROLIANetStream.Connect({0}, {1})", address == null ? "null" : address, port);
            // The state is set to Ready before the attempt, whether or not the connect below then
            // succeeds.
            SetState(ConnectState.Ready);
            try {
                return base.Connect(address, port);
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Connect({0}, {1}) has thrown {2}", address == null ? "null" : address, port, ex.Message);
                // Unlike the other overrides, this one does not rethrow, so the caller learns of
                // the failure only through the false result.
                return false;
            }
        }
        protected override void CallOnConnectionLost() {
            Utils.log("MIROLIANetStream.CallOnConnectionLost()");
            try {
                base.CallOnConnectionLost();
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.CallOnConnectionLost() has thrown {0} ", ex.Message);
                throw ex;
            }
        }
        protected override void CallOnStateChange(ConnectState state) {
            Utils.log("MIROLIANetStream.CallOnStateChange({0})", state);
            try {
                base.CallOnStateChange(state);
            }
            catch (Exception ex) {
                // The placeholders are numbered so the state appears first in the text, although
                // the message is passed first.
                Utils.log("MIROLIANetStream.CallOnStateChange({1}) has thrown {0} ", ex.Message, state);
                throw ex;
            }
        }
        public override Boolean Connect(System.Net.IPEndPoint ipEndPoint) {
            Utils.log("MIROLIANetStream.Connect({0})", ipEndPoint);
            try {
                return base.Connect(ipEndPoint);
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Connect({1}) has thrown {0} ", ex.Message, ipEndPoint);
                throw ex;

            }
        }
        public override Boolean Write(Byte[] message) {
            Utils.log("MIROLIANetStream.Write(byte[{0}])", message.Length);
            try {
                return base.Write(message);
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Write(byte[{1}]) has thrown {0} ", ex.Message, message.Length);
                throw ex;
            }
        }
        protected override void SetState(ConnectState state) {
            Utils.log("MIROLIANetStream.SetState({0})", state);
            try {
                base.SetState(state);
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.SetState({1}) has thrown {0} ", ex.Message, state);
                throw ex;
            }
        }
        public override Boolean Write(String message) {
            Utils.log("MIROLIANetStream.Write({0})", message);
            try {
                return base.Write(message);
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Write({1}) has thrown {0} ", ex.Message, message);
                throw ex;
            }
        }
        public override void Disconnect() {
            Utils.log("MIROLIANetStream.Disconnect()");
            try {
                base.Disconnect();
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Disconnect() has thrown {0} ", ex.Message);
                throw ex;
            }
        }
        public override void Dispose() {
            Utils.log("MIROLIANetStream.Dispose()");
            try {
                base.Dispose();
            }
            catch (Exception ex) {
                Utils.log("MIROLIANetStream.Dispose() has thrown {0} ", ex.Message);
                throw ex;
            }
        }

        // ********************************** Processing raw data *********************************

        protected override void OnAppendData() {
            // Scans the buffered text one character at a time, collecting the current line in
            // cashBuilder until a newline is reached.
            StringBuilder strBuilder = GetData();
            StringBuilder cashBuilder = new StringBuilder(strBuilder.Length);
            for (Int32 i = 0; i < strBuilder.Length; i++) {
                Char ch = strBuilder[i];
                if (ch == '\n') {
                    // A newline with nothing collected before it, such as the second of two
                    // consecutive newlines, causes no cut and no push.
                    if (cashBuilder.Length > 0) {
                        // Removes the line plus its newline from the buffer. For buffered "ab\ncd"
                        // the cut here is 3 characters and "ab" is pushed, while "cd" has no
                        // newline yet, so it is neither cut nor pushed by this call.
                        CutData(cashBuilder.Length + 1);

                        if (bufferedProcessor_ != null) {
                            bufferedProcessor_.Push(cashBuilder);
                        }
                    }
                    // A fresh builder is started because the previous one was handed to the
                    // processor, so the pushed text is never altered afterwards.
                    cashBuilder = new StringBuilder(strBuilder.Length);
                }
                else {
                    cashBuilder.Append(ch);
                }
            }
        }
    }
}
