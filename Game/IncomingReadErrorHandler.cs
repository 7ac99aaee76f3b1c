/*
 * Delegate type taking a SocketRead and the Exception tied to it, for read-error callbacks.
 */
using System;

public delegate void IncomingReadErrorHandler(Syrinex.Network.SocketRead read, Exception exception);
