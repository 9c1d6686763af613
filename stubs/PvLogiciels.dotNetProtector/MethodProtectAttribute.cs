// Stand-in for the protector's attribute, which can't be had here: it marks a method and does nothing.
using System;

namespace PvLogiciels.dotNetProtector
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class MethodProtectAttribute : Attribute
    {
    }
}
