/*
 * Value type that pairs a section with a start index and a length; only the constructor sets these
 * three fields, and the getters just read them.
 */
using Cyledex.Toolkit.Documents;

internal struct SectionPosition
{
  private int _startIndex;
  private Section _section;
  private int _length;

  public SectionPosition(int startIndex, Section section, int length)
  {
    _startIndex = startIndex;
    _section = section;
    _length = length;
  }

  public int GetStartIndex()
  {
    return _startIndex;
  }

  public Section GetSection()
  {
    return _section;
  }

  public int GetLength()
  {
    return _length;
  }
}
