using System;

namespace Cyledex.AX.Storage
{
	/// <summary>
	/// An exception that represents an unsuccessful attempt to save a file result in a storage entity with supported external storage.
	/// </summary>
	internal sealed class HybridCouldNotSaveFileResultException : Exception
	{
		/// <summary>
		/// A fixed interval of seven days, shared by all instances because the field is static.
		/// </summary>
		private static readonly TimeSpan ArgumentOutOfRangeForTimeSpanExceptionInterval = TimeSpan.FromDays(7);
	}
}
