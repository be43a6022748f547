/*
 * Chooses whether a member value is written as an attribute or as an element.
 */
using System;

namespace Cyledex.Dml
{
    internal enum MemberValueSerializationType
    {
        Attribute,
        Element
    }
}
