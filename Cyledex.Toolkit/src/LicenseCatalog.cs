/*
 * Process-wide singleton that holds six part collections, one per license kind, behind getters and
 * setters. Either GetInstance overload builds the instance, and whichever runs first decides its
 * contents. The parameterless one fills built-in tables, and the other asks a callback for each
 * kind. Later calls to either overload return the existing instance unchanged, and the setters can
 * still replace any collection afterwards.
 */
using System;
using Cyledex.Toolkit.Licensing;

internal sealed class LicenseCatalog
{
	/// <summary>
	/// Lock object that guards the creation of _instance.
	/// </summary>
	private static readonly object SyncRoot = new object();

	/// <summary>
	/// The shared instance, which stays null until the first GetInstance call.
	/// </summary>
	private static LicenseCatalog _instance;

	/// <summary>
	/// Each of these six fields holds the collection for one license kind. They are filled once at
	/// creation and can be replaced through their setters.
	/// </summary>
	private CyledexLicenseParts _standardParts;

	private CyledexLicenseParts _trialParts;

	private CyledexLicenseParts _proParts;

	private CyledexLicenseParts _enterpriseParts;

	private CyledexLicenseParts _trialProParts;

	private CyledexLicenseParts _runtimeParts;

	internal CyledexLicenseParts GetStandardParts()
	{
		return _standardParts;
	}

	internal void SetStandardParts(CyledexLicenseParts parts)
	{
		_standardParts = parts;
	}

	internal CyledexLicenseParts GetTrialParts()
	{
		return _trialParts;
	}

	internal void SetTrialParts(CyledexLicenseParts parts)
	{
		_trialParts = parts;
	}

	internal CyledexLicenseParts GetProParts()
	{
		return _proParts;
	}

	internal void SetProParts(CyledexLicenseParts parts)
	{
		_proParts = parts;
	}

	internal CyledexLicenseParts GetEnterpriseParts()
	{
		return _enterpriseParts;
	}

	internal void SetEnterpriseParts(CyledexLicenseParts parts)
	{
		_enterpriseParts = parts;
	}

	internal CyledexLicenseParts GetTrialProParts()
	{
		return _trialProParts;
	}

	internal void SetTrialProParts(CyledexLicenseParts parts)
	{
		_trialProParts = parts;
	}

	internal CyledexLicenseParts GetRuntimeParts()
	{
		return _runtimeParts;
	}

	internal void SetRuntimeParts(CyledexLicenseParts parts)
	{
		_runtimeParts = parts;
	}

	/// <summary>
	/// The first call builds built-in tables in which each part has two resource strings, a number
	/// and a flag. The Trial and TrialPro tables match entry for entry, as do Pro and Enterprise.
	/// Standard differs from Pro only in the first number (50 against 20) and the last (1 against
	/// 0). Runtime holds one entry with its own strings.
	/// </summary>
	internal static LicenseCatalog GetInstance()
	{
		// The outer check skips the lock once an instance exists. The inner check stops a second
		// thread that waited on the lock from building another one.
		if (_instance == null)
		{
			lock (SyncRoot)
			{
				if (_instance == null)
				{
					_instance = new LicenseCatalog();

					_instance.SetStandardParts(new CyledexLicenseParts()
					{
						new CyledexLicensePart(ResourceStrings2.GetString(1197434043), ResourceStrings2.GetString(1197433995), 50, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434008), ResourceStrings2.GetString(1197434088), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434051), ResourceStrings2.GetString(1197434067), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433904), ResourceStrings2.GetString(1197433856), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433976), ResourceStrings2.GetString(1197433928), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433947), ResourceStrings2.GetString(1197434283), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434252), ResourceStrings2.GetString(1197434268), 0, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434358), ResourceStrings2.GetString(1197434311), 1, true),
					});
					// Only the flag of the last entry is true in each of these tables.
					_instance.SetTrialParts(new CyledexLicenseParts()
					{
						new CyledexLicensePart(ResourceStrings2.GetString(1197434043), ResourceStrings2.GetString(1197433995), 50, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434008), ResourceStrings2.GetString(1197434088), 0, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434051), ResourceStrings2.GetString(1197434067), 99, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433904), ResourceStrings2.GetString(1197433856), 99, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433976), ResourceStrings2.GetString(1197433928), 10, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433947), ResourceStrings2.GetString(1197434283), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434252), ResourceStrings2.GetString(1197434268), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434358), ResourceStrings2.GetString(1197434311), 1, true),
					});
					_instance.SetProParts(new CyledexLicenseParts()
					{
						new CyledexLicensePart(ResourceStrings2.GetString(1197434043), ResourceStrings2.GetString(1197433995), 20, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434008), ResourceStrings2.GetString(1197434088), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434051), ResourceStrings2.GetString(1197434067), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433904), ResourceStrings2.GetString(1197433856), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433976), ResourceStrings2.GetString(1197433928), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433947), ResourceStrings2.GetString(1197434283), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434252), ResourceStrings2.GetString(1197434268), 0, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434358), ResourceStrings2.GetString(1197434311), 0, true),
					});
					_instance.SetEnterpriseParts(new CyledexLicenseParts()
					{
						new CyledexLicensePart(ResourceStrings2.GetString(1197434043), ResourceStrings2.GetString(1197433995), 20, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434008), ResourceStrings2.GetString(1197434088), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434051), ResourceStrings2.GetString(1197434067), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433904), ResourceStrings2.GetString(1197433856), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433976), ResourceStrings2.GetString(1197433928), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433947), ResourceStrings2.GetString(1197434283), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434252), ResourceStrings2.GetString(1197434268), 0, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434358), ResourceStrings2.GetString(1197434311), 0, true),
					});
					_instance.SetTrialProParts(new CyledexLicenseParts()
					{
						new CyledexLicensePart(ResourceStrings2.GetString(1197434043), ResourceStrings2.GetString(1197433995), 50, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434008), ResourceStrings2.GetString(1197434088), 0, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434051), ResourceStrings2.GetString(1197434067), 99, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433904), ResourceStrings2.GetString(1197433856), 99, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433976), ResourceStrings2.GetString(1197433928), 10, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197433947), ResourceStrings2.GetString(1197434283), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434252), ResourceStrings2.GetString(1197434268), 1, false),
						new CyledexLicensePart(ResourceStrings2.GetString(1197434358), ResourceStrings2.GetString(1197434311), 1, true),
					});
					// Runtime has a single part, with strings not used by the other kinds.
					_instance.SetRuntimeParts(new CyledexLicenseParts()
					{
						new CyledexLicensePart(ResourceStrings2.GetString(1197434126), ResourceStrings2.GetString(1197434141), 1, false),
					});
				}
			}
		}

		return _instance;
	}

	/// <summary>
	/// A null getParts throws ArgumentException even if an instance already exists. Otherwise
	/// getParts runs only when no instance exists yet: once per kind, in the order Trial, Standard,
	/// Runtime, TrialPro, Pro, Enterprise.
	/// </summary>
	internal static LicenseCatalog GetInstance(Func<LicenseKind, CyledexLicenseParts> getParts)
	{
		if (getParts == null)
		{
			throw new ArgumentException(ResourceStrings2.GetString(1197434179), ResourceStrings2.GetString(1197435529));
		}

		if (_instance == null)
		{
			lock (SyncRoot)
			{
				if (_instance == null)
				{
					_instance = new LicenseCatalog();

					// Whatever getParts returns for a kind, null included, is stored as it is.
					_instance.SetTrialParts(getParts(LicenseKind.Trial));
					_instance.SetStandardParts(getParts(LicenseKind.Standard));
					_instance.SetRuntimeParts(getParts(LicenseKind.Runtime));
					_instance.SetTrialProParts(getParts(LicenseKind.TrialPro));
					_instance.SetProParts(getParts(LicenseKind.Pro));
					_instance.SetEnterpriseParts(getParts(LicenseKind.Enterprise));
				}
			}
		}

		// Returns the existing instance when one was already built, without calling getParts.
		return _instance;
	}
}
