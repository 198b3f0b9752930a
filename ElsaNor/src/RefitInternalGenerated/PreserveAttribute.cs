/*
 * Marker attribute that can be put on nearly any code element. Its AllMembers and Conditional
 * fields hold flags for whatever reads the attribute.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ElsaNor.RefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
