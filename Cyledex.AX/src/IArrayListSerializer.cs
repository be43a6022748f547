/*
 * Turns an ArrayList of items into a byte array.
 */
using System.Collections;

internal interface IArrayListSerializer
{
    byte[] Serialize(ArrayList items);
}
