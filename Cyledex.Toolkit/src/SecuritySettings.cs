/*
 * Front end to the owner's standard security handler. Only the encryption mode and the enabled
 * flag are held here. Passwords and every permission go through GetHandler, which asks the owner's
 * security context for the handler on each call, so those settings live in the handler. Each
 * permission setter reads the current mask, sets or clears one flag, and writes the whole mask
 * back, leaving all other flags as they were.
 */
using Cyledex.Pdf.Pdf.Security;

internal sealed class SecuritySettings
{
	private readonly ColorProfileHolder owner;
	private EncryptionMode encryption;
	/// <summary>
	/// Starts true and has no setter here; only code within the assembly can change it.
	/// </summary>
	internal bool enabled = true;

	internal SecuritySettings(ColorProfileHolder owner)
	{
		this.owner = owner;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public EncryptionMode GetEncryption()
	{
		return encryption;
	}

	public void SetEncryption(EncryptionMode value)
	{
		encryption = value;
	}

	public void SetUserPassword(string password)
	{
		// Goes straight to the handler; this class keeps no copy of either password.
		GetHandler().UserPassword = password;
	}

	public void SetOwnerPassword(string password)
	{
		GetHandler().OwnerPassword = password;
	}

	internal bool CheckPasswords(ref string message)
	{
		// Fails only when encryption is not None and both stored passwords are null or empty; with
		// EncryptionMode.None it returns true whatever the passwords are.
		if (encryption != EncryptionMode.None && string.IsNullOrEmpty(GetHandler()._userPassword) && string.IsNullOrEmpty(GetHandler()._ownerPassword))
		{
			// The message is written only on failure, so on success the caller's string is left as
			// it was.
			message = ResourceStrings.GetPasswordRequiredMessage();
			return false;
		}
		return true;
	}

	public bool CanPrint()
	{
		// A permission counts as granted when any of its flag's bits is set in the handler's mask.
		return (GetHandler().Permission & PdfPermissions.Print) != 0;
	}

	public void SetCanPrint(bool value)
	{
		// For example, with a mask of Print | Modify, SetCanPrint(false) leaves Modify only, and
		// SetCanPrint(true) leaves the mask unchanged.
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.Print;
		}
		else
		{
			permissions &= ~PdfPermissions.Print;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanModify()
	{
		return (GetHandler().Permission & PdfPermissions.Modify) != 0;
	}

	public void SetCanModify(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.Modify;
		}
		else
		{
			permissions &= ~PdfPermissions.Modify;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanExtractContent()
	{
		return (GetHandler().Permission & PdfPermissions.ExtractContent) != 0;
	}

	public void SetCanExtractContent(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.ExtractContent;
		}
		else
		{
			permissions &= ~PdfPermissions.ExtractContent;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanAnnotate()
	{
		return (GetHandler().Permission & PdfPermissions.Annotate) != 0;
	}

	public void SetCanAnnotate(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.Annotate;
		}
		else
		{
			permissions &= ~PdfPermissions.Annotate;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanFillForms()
	{
		return (GetHandler().Permission & PdfPermissions.FillForms) != 0;
	}

	public void SetCanFillForms(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.FillForms;
		}
		else
		{
			permissions &= ~PdfPermissions.FillForms;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanAccessibility()
	{
		return (GetHandler().Permission & PdfPermissions.Accessibility) != 0;
	}

	public void SetCanAccessibility(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.Accessibility;
		}
		else
		{
			permissions &= ~PdfPermissions.Accessibility;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanAssemble()
	{
		return (GetHandler().Permission & PdfPermissions.Assemble) != 0;
	}

	public void SetCanAssemble(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.Assemble;
		}
		else
		{
			permissions &= ~PdfPermissions.Assemble;
		}
		GetHandler().Permission = permissions;
	}

	public bool CanPrintHighQuality()
	{
		return (GetHandler().Permission & PdfPermissions.PrintHighQuality) != 0;
	}

	public void SetCanPrintHighQuality(bool value)
	{
		PdfPermissions permissions = GetHandler().Permission;
		if (value)
		{
			permissions |= PdfPermissions.PrintHighQuality;
		}
		else
		{
			permissions &= ~PdfPermissions.PrintHighQuality;
		}
		GetHandler().Permission = permissions;
	}

	internal PdfStandardSecurityHandler GetHandler()
	{
		// Fetched anew on each call with no caching, so a handler replaced in the security context
		// is picked up at once.
		return owner.SecurityContext.GetSecurityHandler();
	}
}
