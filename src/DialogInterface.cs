/// <summary>
/// Dialog button identifiers, each a distinct negative integer code.
/// </summary>
public enum DialogInterface {
   Positive = -1,
   Negative = -2,
   Neutral = -3,
}
