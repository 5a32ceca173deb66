/*
 * Names the token kinds a parser item can be: whitespace, identifiers, numbers, strings, symbols
 * and comments.
 */
using System;

namespace GalreNex
{
    public enum EParserItem
    {
        Space = 0,
        Identifier = 1,
        Number = 2,
        String = 4,
        Symbol = 5,
        Comment = 6,
    }
}
