using System;

namespace Microsoft.CodeAnalysis
{
    // This allows us to use the EmbeddedAttribute and NullableAttribute, since these would otherwise be inaccessible on older frameworks:
    // https://blog.omni-sharp.com/post/using-c-9-0-intellisense-and-features-in-visual-studio-2017-15-7-with-omnisharp
    // https://docs.microsoft.com/en-us/archive/msdn-magazine/2018/march/csharp-nullable-reference-types-and-the-net-core-2-x-and-4-x-frameworks
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
