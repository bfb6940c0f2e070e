using System;

namespace ValbeLia.IxtadorCore.Framework
{
    /// <summary>
    /// Marks code that coverage reports leave out.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class CoverageExcludeAttribute : Attribute
    {
    }
}
