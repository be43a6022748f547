/*
 * Attribute that tags a module, at most once, with one integer id.
 */
using System;

[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
internal sealed class ModuleIdAttribute : Attribute
{
	public readonly int Id;

	public ModuleIdAttribute(int id) { Id = id; }
}
