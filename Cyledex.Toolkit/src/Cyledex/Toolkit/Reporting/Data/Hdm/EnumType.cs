using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Data.Hdm
{
	/// <summary>
	/// <see cref="EnumType"/> is a named enumeration type holding a set of <see cref="EnumValue"/>s.
	/// </summary>
	[DebuggerDisplay("\\{{Name,nq}\\}")]
	[ComVisible(true)]
	public class EnumType : IType
	{
		private readonly string _name;
		private readonly EnumTypeOptions _options;
		/// <summary>
		/// Keys compare ordinally without regard to case, so "Open" and "OPEN" name the same value.
		/// Values exposes this dictionary's live value collection, so it reflects later additions.
		/// </summary>
		private readonly Dictionary<string, EnumValue> _values = new Dictionary<string, EnumValue>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Creates a new <see cref="EnumType"/> instance.
		/// </summary>
		/// <param name="name">Name of the <see cref="EnumType"/>.</param>
		public EnumType(string name)
			: this(name, null)
		{ }

		/// <summary>
		/// Creates a new <see cref="EnumType"/> instance.
		/// </summary>
		/// <param name="name">Name of the <see cref="EnumType"/>.</param>
		public EnumType(string name, EnumTypeOptions options)
		{
			_name = name;
			_options = options;
		}

		/// <summary>
		/// Gets the <see cref="EnumValue"/> having the specified <paramref name="name"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="EnumValue"/> to retrieve.</param>
		/// <returns>The <see cref="EnumValue"/> with the specified name.</returns>
		public EnumValue this[string name] => _values[name];

		/// <summary>
		/// Gets the name of the enum type.
		/// </summary>
		public string Name => _name;

		/// <summary>
		/// Gets the <see cref="EnumTypeOptions"/> associated with this enum type.
		/// </summary>
		public EnumTypeOptions Options => _options;

		/// <summary>
		/// Gets the collection of <see cref="EnumValue"/>s defined in this enum type.
		/// </summary>
		public IReadOnlyCollection<EnumValue> Values => _values.Values;

		/// <summary>
		/// Adds a new <see cref="EnumValue"/> to the type.
		/// </summary>
		/// <param name="name">The name of the enum member.</param>
		/// <param name="options">Optional metadata and behavior options for the value.</param>
		/// <returns>The created <see cref="EnumValue"/>.</returns>
		public EnumValue AddValue(string name, EnumValueOptions options = null)
		{
			var value = new EnumValue(this, name, options);
			// A name already present in any casing throws ArgumentException, and a null name
			// throws ArgumentNullException. The new value is created first, so on either failure
			// it is dropped and the type keeps its existing values.
			_values.Add(name, value);
			return value;
		}

		/// <summary>
		/// Attempts to get an <see cref="EnumValue"/> with a specified <paramref name="name"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="EnumValue"/> to search.</param>
		/// <param name="enumValue">When this method returns, the <see cref="EnumValue"/> named <paramref name="name"/> if it exists in the <see cref="EnumType"/>; otherwise, <c>null</c>.</param>
		/// <returns><c>true</c> if the <see cref="EnumValue"/> with the specified name was found; otherwise, <c>false</c>.</returns>
		public bool TryGetEnumValue(string name, [NotNullWhen(true)] out EnumValue enumValue)
		{
			// A missing name returns false with enumValue set to null. A null name throws instead
			// of returning false.
			return _values.TryGetValue(name, out enumValue);
		}

		/// <inheritdoc />
		public override string ToString()
		{
			// Name is not checked in the constructor and may be null.
			return Name ?? string.Empty;
		}
	}
}
