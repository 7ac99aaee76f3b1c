/// <summary>
/// Delegate type for receiver callbacks taking one string message, the same shape as errorMethod.
/// </summary>
public delegate void receiverMethod(string message);
