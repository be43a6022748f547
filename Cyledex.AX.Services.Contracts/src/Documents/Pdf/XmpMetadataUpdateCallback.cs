/*
 * Wraps a string-to-string delegate in a MarshalByRefObject, so code in another domain can pass
 * the current XMP XML to Invoke and get the delegate's result back.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Required by .Net framework")]
	internal sealed class XmpMetadataUpdateCallback : MarshalByRefObject, IDisposable
	{
		private Func<string, string> _callback;

		public XmpMetadataUpdateCallback(Func<string, string> callback)
		{
			_callback = callback;
		}

		public string Invoke(string currentXmpXml)
		{
			return _callback.Invoke(currentXmpXml);
		}

		/// <summary>
		/// A null lease keeps the object reachable until Dispose disconnects it from remoting.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void Dispose()
		{
			RemotingServices.Disconnect(this);
		}
	}
}
