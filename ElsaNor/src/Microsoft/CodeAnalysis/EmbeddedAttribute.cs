using System;
namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Embedded attribute, provides support for C# 8.0 features on .NET Standard
    /// without adding a NuGet package.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Module | System.AttributeTargets.Assembly)]
    sealed class EmbeddedAttribute : Attribute { }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// IsReadOnly attribute, provides support for C# 8.0 features on .NET Standard
    /// without adding a NuGet package.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    sealed class IsReadOnlyAttribute : Attribute { }
}
