using System;
using System.Net.Sockets;

namespace Syrinex.Network {
	/// <summary>
	/// One read from a connected socket: the bytes read go to the read handler, a failure to the
	/// error handler. The handlers run on the thread that finishes the read (a pool thread, or the
	/// caller's when the read fails at once); queue onto the main thread with Threads if needed.
	/// </summary>
	public class SocketRead
	{
		readonly Socket socket;
		readonly IncomingReadHandler readHandler;
		readonly IncomingReadErrorHandler errorHandler;
		readonly byte[] buffer = new byte[4096];

		public SocketRead(Socket socket, IncomingReadHandler readHandler, IncomingReadErrorHandler errorHandler)
		{
			this.socket = socket;
			this.readHandler = readHandler;
			this.errorHandler = errorHandler;
			try {
				socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, Received, null);
			} catch (Exception e) {
				errorHandler(this, e);
			}
		}

		void Received(IAsyncResult result)
		{
			int count;
			try {
				count = socket.EndReceive(result);
			} catch (Exception e) {
				errorHandler(this, e);
				return;
			}
			byte[] data = new byte[count];
			Array.Copy(buffer, data, count);
			readHandler(this, data);
		}
	}
}
