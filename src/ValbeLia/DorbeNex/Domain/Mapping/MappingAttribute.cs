using System;

namespace ValbeLia.DorbeNex.Domain.Mapping
{
    /// <summary>
    /// Names the mapping classes that together describe how a model interface is stored; the
    /// order is the order in which the types are given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public sealed class MappingAttribute : Attribute
    {
        public MappingAttribute(params Type[] mappings)
        {
        }
    }
}
