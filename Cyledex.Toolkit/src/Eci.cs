/*
 * Create rejects codes outside 0 to 999999, passes codes below 900 to agp.oll and returns null for
 * every other valid code.
 */
using System;

internal abstract class Eci
{
  private int code;

  internal Eci(int code)
  {
    SetCode(code);
  }

  public virtual int GetCode()
  {
    return code;
  }

  private void SetCode(int code)
  {
    this.code = code;
  }

  public static Eci Create(int code)
  {
    if (code < 0 || code > 999999)
      throw new ArgumentException(ResourceStrings2.DecodeString(1197400392)+code.ToString());

    if (code < 900)
      return agp.oll(code);

    return null;
  }
}
