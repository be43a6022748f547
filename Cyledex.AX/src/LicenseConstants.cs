using System;

internal sealed class LicenseConstants
{
	/// <summary>
	/// DateTime.MaxValue, so no current date ever passes this expiry.
	/// </summary>
	public static readonly DateTime ExpirationDate = DateTime.MaxValue;
}
