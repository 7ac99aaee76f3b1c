/*
 * Delegate type taking a SocketRead plus a byte array of data.
 */
using Syrinex.Network;

public delegate void IncomingReadHandler(SocketRead read, byte[] data);
