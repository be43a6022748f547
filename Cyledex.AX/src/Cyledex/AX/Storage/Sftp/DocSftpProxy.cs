/*
 * Describes a proxy for SFTP connections. It can only be built through two factory methods that
 * call a private constructor, which validates the arguments. Create gives a proxy with no
 * authentication and a null username and password, while CreateWithBasicAuthentication requires
 * both. All values are read-only after creation, and DocSftpConnectionInfo.ToDto copies them into
 * an SftpProxyDto.
 */
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Storage.Sftp;
using System;

namespace Cyledex.AX.Storage.Sftp
{
	public class DocSftpProxy
		{
			private readonly string _Host;
			private readonly int _Port;
			private readonly DocSftpProxyType _ProxyType;
			private readonly DocSftpProxyAuthenticationType _AuthenticationType;
			private readonly string _Username;
			private readonly string _Password;
	
			private DocSftpProxy(string host, int port, DocSftpProxyType proxyType, 
				DocSftpProxyAuthenticationType authenticationType = DocSftpProxyAuthenticationType.None, 
				string username = null, string password = null)
			{
				if (String.IsNullOrWhiteSpace(host))
				{
					throw new ArgumentException(Messages.SftpProxyHostIsRequired, nameof(host));
				}

				// Only zero and negative proxy ports are rejected.
				if (port <= 0)
				{
					throw new ArgumentOutOfRangeException(nameof(port), Messages.SftpInvalidProxyPortNumber);
				}
	
				// Basic authentication needs a non-blank username and password. They are checked
				// one at a time, so the exception names the first one missing. With None, both may
				// be null.
				if (authenticationType == DocSftpProxyAuthenticationType.Basic && String.IsNullOrWhiteSpace(username))
				{
					throw new ArgumentException(Messages.SftpProxyBasicAuthCredentialsRequired, nameof(username));
				}
	
				if (authenticationType == DocSftpProxyAuthenticationType.Basic && String.IsNullOrWhiteSpace(password))
				{
					throw new ArgumentException(Messages.SftpProxyBasicAuthCredentialsRequired, nameof(password));
				}
	
				_Host = host;
				_Port = port;
				_ProxyType = proxyType;
				_AuthenticationType = authenticationType;
				_Username = username;
				_Password = password;
			}
	
			public string Host => _Host;
	
			public int Port => _Port;
	
			public DocSftpProxyType ProxyType => _ProxyType;
	
			public DocSftpProxyAuthenticationType AuthenticationType => _AuthenticationType;
	
			public string Username => _Username;
	
			public string Password => _Password;
			
			/// <summary>
			/// No authentication type is passed, so the constructor's default of None applies.
			/// </summary>
			public static DocSftpProxy Create(string host, int port, DocSftpProxyType proxyType)
			{
				return new DocSftpProxy(host, port, proxyType);
			}
	
			public static DocSftpProxy CreateWithBasicAuthentication(string host, int port, DocSftpProxyType proxyType, string username, string password)
			{
				return new DocSftpProxy(host, port, proxyType, DocSftpProxyAuthenticationType.Basic, username, password);
			}
		}
}
