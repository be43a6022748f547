/*
 * Wraps a LicenseDataDto from the licensing service contracts as a DocAxLicenseInfo snapshot. The
 * internal constructor copies each DTO field through a private setter, so values come only from
 * that DTO, and outside code reads them through get-only properties. Version is the exception: it
 * has a public setter, so it can be changed after construction. License parts are turned into
 * DocAxLicensePart objects and exposed as a read-only collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cyledex.AX.Services.Contracts.Licensing;

namespace Cyledex.AX.Licensing;

public class DocAxLicenseInfo
{
	private string version;

	private string code;

	private int? daysToExpire;

	private string details;

	private string holderAddress;

	private string holderId;

	private string holderName;

	private string id;

	private DateTime issuedDate;

	private bool isTemporary;

	private string licenseKey;

	private string name;

	private string productId;

	private DateTime subscriptionEndDate;

	private DateTime subscriptionStartDate;

	private DateTime? validEndDate;

	private DateTime? validStartDate;

	private DocAxLicenseType type;

	private ReadOnlyCollection<DocAxLicensePart> licenseParts;

	/// <summary>
	/// Unlike every other member, any caller can reassign this; the constructor fills it from
	/// licenseData.Version after the other scalar fields.
	/// </summary>
	public string Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	public string Code => code;

	/// <summary>
	/// These private setters are called only from the constructor, so each value stays as the DTO
	/// gave it for the life of the object.
	/// </summary>
	private void SetCode(string value)
	{
		code = value;
	}

	public int? DaysToExpire => daysToExpire;

	private void SetDaysToExpire(int? value)
	{
		daysToExpire = value;
	}

	public string Details => details;

	private void SetDetails(string value)
	{
		details = value;
	}

	public string HolderAddress => holderAddress;

	private void SetHolderAddress(string value)
	{
		holderAddress = value;
	}

	public string HolderId => holderId;

	private void SetHolderId(string value)
	{
		holderId = value;
	}

	public string HolderName => holderName;

	private void SetHolderName(string value)
	{
		holderName = value;
	}

	public string Id => id;

	private void SetId(string value)
	{
		id = value;
	}

	public DateTime IssuedDate => issuedDate;

	private void SetIssuedDate(DateTime value)
	{
		issuedDate = value;
	}

	public bool IsTemporary => isTemporary;

	private void SetIsTemporary(bool value)
	{
		isTemporary = value;
	}

	public string LicenseKey => licenseKey;

	private void SetLicenseKey(string value)
	{
		licenseKey = value;
	}

	public string Name => name;

	private void SetName(string value)
	{
		name = value;
	}

	public string ProductId => productId;

	private void SetProductId(string value)
	{
		productId = value;
	}

	public DateTime SubscriptionEndDate => subscriptionEndDate;

	private void SetSubscriptionEndDate(DateTime value)
	{
		subscriptionEndDate = value;
	}

	public DateTime SubscriptionStartDate => subscriptionStartDate;

	private void SetSubscriptionStartDate(DateTime value)
	{
		subscriptionStartDate = value;
	}

	/// <summary>
	/// A null from the DTO passes through unchanged, unlike the non-nullable subscription dates; no
	/// default is substituted.
	/// </summary>
	public DateTime? ValidEndDate => validEndDate;

	private void SetValidEndDate(DateTime? value)
	{
		validEndDate = value;
	}

	public DateTime? ValidStartDate => validStartDate;

	private void SetValidStartDate(DateTime? value)
	{
		validStartDate = value;
	}

	public DocAxLicenseType Type => type;

	private void SetType(DocAxLicenseType value)
	{
		type = value;
	}

	public ReadOnlyCollection<DocAxLicensePart> LicenseParts => licenseParts;

	private void SetLicenseParts(ReadOnlyCollection<DocAxLicensePart> value)
	{
		licenseParts = value;
	}

	/// <summary>
	/// licenseData must not be null, or reading licenseData.Code throws NullReferenceException
	/// before any field is set.
	/// </summary>
	internal DocAxLicenseInfo(LicenseDataDto licenseData)
	{
		SetCode(licenseData.Code);
		SetDaysToExpire(licenseData.DaysToExpire);
		SetDetails(licenseData.Details);
		SetHolderAddress(licenseData.HolderAddress);
		SetHolderId(licenseData.HolderId);
		SetHolderName(licenseData.HolderName);
		SetId(licenseData.Id);
		SetIssuedDate(licenseData.IssuedDate);
		SetIsTemporary(licenseData.IsTemporary);
		SetLicenseKey(licenseData.LicenseKey);
		SetName(licenseData.Name);
		SetProductId(licenseData.ProductId);
		SetSubscriptionEndDate(licenseData.SubscriptionEndDate);
		SetSubscriptionStartDate(licenseData.SubscriptionStartDate);
		SetValidEndDate(licenseData.ValidEndDate);
		SetValidStartDate(licenseData.ValidStartDate);
		// The DTO's Type is converted by an explicit cast, and nothing here checks the result
		// against the defined DocAxLicenseType values.
		SetType((DocAxLicenseType)licenseData.Type);
		Version = licenseData.Version;
		// Each LicensePartDto becomes a DocAxLicensePart built from its Id, Name, Quantity and
		// IsFeature. ToList runs the projection once, and AsReadOnly wraps that list so callers
		// cannot add or remove parts. An empty DTO list gives an empty collection, while a null
		// one makes Select throw ArgumentNullException.
		SetLicenseParts(licenseData.LicenseParts.Select((LicensePartDto part) => new DocAxLicensePart(part.Id, part.Name, part.Quantity, part.IsFeature)).ToList().AsReadOnly());
	}
}
