/*
 * Models the two ways to authenticate an SFTP session: user and password, or user and private key.
 * A shared base type turns each into an SftpCredentialsDto. The key stream is kept out of the DTO
 * and is handed over separately through GetPrivateKey, so key-based login needs both ToDto and
 * GetPrivateKey.
 */
using System.IO;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Services.Contracts.Storage.Sftp;

namespace Cyledex.AX.Storage.Sftp
{
	public abstract class DocSftpCredentials
	{
		internal abstract SftpCredentialsDto ToDto();

		/// <summary>
		/// Password credentials inherit this null, which signals that no key stream comes with the
		/// DTO.
		/// </summary>
		internal virtual Stream GetPrivateKey()
		{
			return null;
		}
	}

	public sealed class DocSftpPasswordCredentials : DocSftpCredentials
	{
		private readonly string _Username;
		private readonly string _Password;

		public DocSftpPasswordCredentials(string username, string password)
		{
			username.ThrowIfNullOrWhiteSpace(nameof(username));
			password.ThrowIfNullOrWhiteSpace(nameof(password));

			_Username = username;
			_Password = password;
		}

		public string Username => _Username;

		public string Password => _Password;

		internal override SftpCredentialsDto ToDto()
		{
			return new SftpCredentialsDto()
			{
				Kind = SftpCredentialsKind.Password,
				Username = this.Username,
				Password = this.Password
			};
		}
	}

	public sealed class DocSftpPrivateKeyCredentials : DocSftpCredentials
	{
		private readonly string _Username;
		private readonly Stream _PrivateKeyStream;
		private readonly string _Passphrase;

		/// <summary>
		/// The stream reference is stored as given, so it must stay open until it is read. The
		/// passphrase may be left null.
		/// </summary>
		public DocSftpPrivateKeyCredentials(string username, Stream privateKey, string passphrase = null)
		{
			username.ThrowIfNullOrWhiteSpace(nameof(username));
			privateKey.ThrowIfNull(nameof(privateKey));

			_Username = username;
			_PrivateKeyStream = privateKey;
			_Passphrase = passphrase;
		}

		public string Username => _Username;

		public Stream PrivateKey => _PrivateKeyStream;

		public string Passphrase => _Passphrase;

		internal override SftpCredentialsDto ToDto()
		{
			return new SftpCredentialsDto()
			{
				Kind = SftpCredentialsKind.PrivateKey,
				Username = this.Username,
				Passphrase = this.Passphrase
			};
		}

		internal override Stream GetPrivateKey()
		{
			// Rewinding lets the same stream be read again on a later call. A non-seekable stream
			// is returned at whatever position earlier reads left it.
			if (_PrivateKeyStream.CanSeek)
			{
				_PrivateKeyStream.Position = 0;
			}
			return _PrivateKeyStream;
		}
	}
}
