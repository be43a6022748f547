/*
 * Holds the host, port, optional proxy and timeouts for an SFTP connection, and checks host and
 * port when it is built. ToDto flattens these into an SftpConnectionDto for the services layer.
 * Host, port and proxy are fixed once set, while the two timeouts stay settable until ToDto reads
 * them.
 */
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Storage.Sftp;
using System;

namespace Cyledex.AX.Storage.Sftp
{
	public sealed class DocSftpConnectionInfo
	{
		private readonly string _Host;
		private readonly int _Port;
		private readonly DocSftpProxy _Proxy;

		public DocSftpConnectionInfo(string host, int port)
		{
			if (String.IsNullOrWhiteSpace(host))
			{
				throw new ArgumentException(Messages.SftpHostIsRequired, nameof(host));
			}

			// Only zero and negative ports are rejected here; any positive value passes.
			if (port <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(port), Messages.SftpInvalidPortNumber);
			}
			_Host = host;
			_Port = port;
		}

		public DocSftpConnectionInfo(string host, int port, DocSftpProxy proxy)
			: this(host, port)
		{
			if (String.IsNullOrWhiteSpace(host))
			{
				throw new ArgumentException(Messages.SftpHostIsRequired, nameof(host));
			}

			if (port <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(port), Messages.SftpInvalidPortNumber);
			}
			_Proxy = proxy;
		}

		public string Host => _Host;

		public int Port => _Port;

		/// <summary>
		/// This stays settable after construction. ToDto copies the current value into
		/// ConnectionTimeoutSeconds, so the default of 30 is read as seconds.
		/// </summary>
		public int ConnectionTimeout { get; set; } = 30;

		public int OperationTimeout { get; set; } = 30;

		public DocSftpProxy Proxy => _Proxy;

		internal SftpConnectionDto ToDto()
		{
			// The proxy type is cast by number to SftpProxyKind, so the two enums must keep
			// matching underlying values. A null Proxy gives a null DTO proxy.
			return new SftpConnectionDto
			{
				Host = this.Host,
				Port = this.Port,
				ConnectionTimeoutSeconds = this.ConnectionTimeout,
				OperationTimeoutSeconds = this.OperationTimeout,
				Proxy = Proxy == null ? null : new SftpProxyDto
				{
					Host = this.Proxy.Host,
					Port = this.Proxy.Port,
					Kind = (SftpProxyKind)this.Proxy.ProxyType,
					Username = this.Proxy.Username,
					Password = this.Proxy.Password
				}
			};
		}

		/// <summary>
		/// Host "h" with port 22 gives "h:22".
		/// </summary>
		public override string ToString()
		{
			return $"{this.Host}:{this.Port}";
		}
	}
}
