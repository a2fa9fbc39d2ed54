/*
 * Declares a callback type that takes one string and returns nothing.
 */
using System;

namespace CommLib
{
    public delegate void NotifyCallback(String s);
}
