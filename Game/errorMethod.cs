/// <summary>
/// Delegate type for error callbacks that receive one string message.
/// </summary>
public delegate void errorMethod(string message);
