/*
 * Declares an empty, sealed, internal attribute in the Microsoft.CodeAnalysis namespace.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute
	{

	}
}
