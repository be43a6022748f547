/*
 * Defines the contracts for a service boundary: serializable value types and DTOs that are copied
 * across it, and facade/portal pairs that carry calls over it. Each facade implements the service
 * interface on the calling side and sends every call as a lambda through IsolatedCallGate.Invoke
 * to its portal. The portal holds the real implementation, forwards the call, and wraps any
 * exception its ExceptionPassThroughFilter selects in an IsolatedServiceInvocationException that
 * names the interface and method. SMTP calls share a SmtpClientHandle that the instance Create
 * returns. The document helpers read an assembly's version and add up stopwatch time for each
 * generation phase.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Email
{
  /// <summary>
  /// Settings for one SMTP client, passed by value. Serializable, so the receiving side gets its
  /// own copy. Equality and hashing cover all seven fields.
  /// </summary>
  [Serializable]
  internal struct SmtpClientSettings : IEquatable<SmtpClientSettings>
  {
    private string _host;
    private int _port;
    private bool _useSecureConnection;
    private SmtpAuthentication _authentication;
    private string _username;
    private string _password;
    private int _connectionTimeout;
    /// <summary>
    /// Stores each argument unchanged, with no validation, so null strings and zero or negative
    /// port and timeout values are kept as given.
    /// </summary>
    public SmtpClientSettings(string Host, int Port, bool UseSecureConnection, SmtpAuthentication Authentication, string Username, string Password, int ConnectionTimeout)
    {
      _host = Host;
      _port = Port;
      _useSecureConnection = UseSecureConnection;
      _authentication = Authentication;
      _username = Username;
      _password = Password;
      _connectionTimeout = ConnectionTimeout;
    }
    public string Host
    {
      readonly get
      {
        return _host;
      }
      set
      {
        _host = value;
      }
    }
    public int Port
    {
      readonly get
      {
        return _port;
      }
      set
      {
        _port = value;
      }
    }
    public bool UseSecureConnection
    {
      readonly get
      {
        return _useSecureConnection;
      }
      set
      {
        _useSecureConnection = value;
      }
    }
    public SmtpAuthentication Authentication
    {
      readonly get
      {
        return _authentication;
      }
      set
      {
        _authentication = value;
      }
    }
    public string Username
    {
      readonly get
      {
        return _username;
      }
      set
      {
        _username = value;
      }
    }
    public string Password
    {
      readonly get
      {
        return _password;
      }
      set
      {
        _password = value;
      }
    }
    public int ConnectionTimeout
    {
      readonly get
      {
        return _connectionTimeout;
      }
      set
      {
        _connectionTimeout = value;
      }
    }
    /// <summary>
    /// Puts a fixed prefix in front of all seven values, joined with '|'. For example, host "h",
    /// port 25, secure true and timeout 30 give "SmtpService|h|25|True|…|30", with the other fields
    /// in their own slots. string.Format writes null strings as empty, so a null host and an empty
    /// host give the same key even though Equals tells them apart.
    /// </summary>
    public string GetCacheKey()
    {
      return string.Format("SmtpService|{0}|{1}|{2}|{3}|{4}|{5}|{6}", new object[]{Host, Port, UseSecureConnection, Authentication, Username, Password, ConnectionTimeout});
    }
    /// <summary>
    /// Builds "SmtpClientSettings { Host = …, …, ConnectionTimeout = … }". PrintMembers always
    /// returns true, so the space before the closing brace is always added.
    /// </summary>
    public readonly override string ToString()
    {
      var sb = new System.Text.StringBuilder();
      sb.Append("SmtpClientSettings");
      sb.Append(" { ");
      if(PrintMembers(sb))
      sb.Append(' ');
      sb.Append('}');
      return sb.ToString();
    }
    /// <summary>
    /// Appends each member as "Name = value" in declaration order, separated by ", ". Null strings
    /// add nothing after their "=".
    /// </summary>
    private readonly bool PrintMembers(System.Text.StringBuilder builder)
    {
      builder.Append("Host = ");
      builder.Append((object) Host);
      builder.Append(", Port = ");
      builder.Append(Port.ToString());
      builder.Append(", UseSecureConnection = ");
      builder.Append(UseSecureConnection.ToString());
      builder.Append(", Authentication = ");
      builder.Append(Authentication.ToString());
      builder.Append(", Username = ");
      builder.Append((object) Username);
      builder.Append(", Password = ");
      builder.Append((object) Password);
      builder.Append(", ConnectionTimeout = ");
      builder.Append(ConnectionTimeout.ToString());
      return true;
    }
    /// <summary>
    /// Defined as the negation of ==, so both operators always agree with Equals.
    /// </summary>
    public static bool operator !=(SmtpClientSettings left, SmtpClientSettings right)
    {
      return !(left == right);
    }
    public static bool operator ==(SmtpClientSettings left, SmtpClientSettings right)
    {
      return left.Equals(right);
    }
    /// <summary>
    /// Starts with the host hash, then for each later field multiplies the running value by one
    /// fixed constant and adds that field's hash. The order of fields therefore changes the result.
    /// Values that are equal under Equals give the same hash.
    /// </summary>
    public readonly override int GetHashCode()
    {
      return (((((EqualityComparer<string>.Default.GetHashCode(_host) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(_port)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(_useSecureConnection)) * -1521134295 + EqualityComparer<SmtpAuthentication>.Default.GetHashCode(_authentication)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_username)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_password)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(_connectionTimeout);
    }
    public readonly override bool Equals(object obj)
    {
      return obj is SmtpClientSettings && Equals((SmtpClientSettings) obj);
    }
    /// <summary>
    /// Compares strings with the default string comparer, which is ordinal and case-sensitive. Two
    /// null strings compare equal, and the comparison stops at the first field that differs.
    /// </summary>
    public readonly bool Equals(SmtpClientSettings other)
    {
      return EqualityComparer<string>.Default.Equals(_host, other._host) && EqualityComparer<int>.Default.Equals(_port, other._port) && EqualityComparer<bool>.Default.Equals(_useSecureConnection, other._useSecureConnection) && EqualityComparer<SmtpAuthentication>.Default.Equals(_authentication, other._authentication) && EqualityComparer<string>.Default.Equals(_username, other._username) && EqualityComparer<string>.Default.Equals(_password, other._password) && EqualityComparer<int>.Default.Equals(_connectionTimeout, other._connectionTimeout);
    }
    /// <summary>
    /// Lets callers write var (host, port, …) = settings. The out values come back in constructor
    /// order.
    /// </summary>
    public readonly void Deconstruct(out string Host, out int Port, out bool UseSecureConnection, out SmtpAuthentication Authentication, out string Username, out string Password, out int ConnectionTimeout)
    {
      Host = this.Host;
      Port = this.Port;
      UseSecureConnection = this.UseSecureConnection;
      Authentication = this.Authentication;
      Username = this.Username;
      Password = this.Password;
      ConnectionTimeout = this.ConnectionTimeout;
    }
  }

  /// <summary>
  /// Message-formatting choices that travel with SendMessage. This is a serializable class, so the
  /// service side works on its own copy. Members without an initializer default to false or to
  /// their enum's zero value.
  /// </summary>
  [Serializable]
  internal class SmtpMessageFormatOptions
  {
    public bool International { get; set; }
    /// <summary>
    /// A new instance caps lines at 78 characters unless the caller sets another value.
    /// </summary>
    public int MaxLineLength { get; set; } = 78;
    public bool AllowMixedHeaderCharsets { get; set; }
    public SmtpMessageParameterEncodingMethod ParameterEncodingMethod { get; set; } = SmtpMessageParameterEncodingMethod.Rfc2231;
    public bool AlwaysQuoteParameterValues { get; set; }
    public SmtpMessageEncodingConstraint EncodingConstraint { get; set; }
    public SmtpMessageNewLineFormat NewLineFormat { get; set; }
  }

  /// <summary>
  /// The caller-side ISmtpService. Every member builds a lambda that calls the same-named portal
  /// method and hands it to the call gate, so no SMTP work runs in this class. The attribute pairs
  /// the interface with SmtpServicePortal.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
  [ServiceFacade(typeof(ISmtpService), typeof(SmtpServicePortal), false)]
  internal sealed class SmtpServiceFacade : ISmtpService
  {
    private readonly SmtpServicePortal _portal;
    private readonly IsolatedCallGate _callGate;
    /// <summary>
    /// Private, so instances come only from the static Create below.
    /// </summary>
    private SmtpServiceFacade(SmtpServicePortal portal, IsolatedCallGate callGate)
    {
      _portal = portal;
      _callGate = callGate;
    }
    /// <summary>
    /// Static factory that receives the portal as object. The cast throws InvalidCastException if
    /// it is given anything other than a SmtpServicePortal. It shares its name with the instance
    /// Create, but the two differ in parameters and in being static.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public static SmtpServiceFacade Create(object portal, IsolatedCallGate callGate)
    {
      return new SmtpServiceFacade((SmtpServicePortal) portal, callGate);
    }
    /// <summary>
    /// Returns the handle that every other member takes. The settings struct and the cached flag
    /// are captured by the lambda and reach the portal unchanged.
    /// </summary>
    public SmtpClientHandle Create(SmtpClientSettings settings, bool cached)
    {
      return _callGate.Invoke(() => _portal.Create(settings, cached));
    }
    /// <summary>
    /// Getters and setters from here to SetMaximumSentMessagesPerSameConnection act on the client
    /// the handle refers to. The setters pass the value through as given, with no range check.
    /// </summary>
    public int GetSendMessageRetryCount(SmtpClientHandle client)
    {
      return _callGate.Invoke(() => _portal.GetSendMessageRetryCount(client));
    }
    public void SetSendMessageRetryCount(SmtpClientHandle client, int value)
    {
      _callGate.Invoke(() => _portal.SetSendMessageRetryCount(client, value));
    }
    public int GetSendMessageRetryTimeout(SmtpClientHandle client)
    {
      return _callGate.Invoke(() => _portal.GetSendMessageRetryTimeout(client));
    }
    public void SetSendMessageRetryTimeout(SmtpClientHandle client, int value)
    {
      _callGate.Invoke(() => _portal.SetSendMessageRetryTimeout(client, value));
    }
    public int GetMaximumSentMessagesPerSameConnection(SmtpClientHandle client)
    {
      return _callGate.Invoke(() => _portal.GetMaximumSentMessagesPerSameConnection(client));
    }
    public void SetMaximumSentMessagesPerSameConnection(SmtpClientHandle client, int value)
    {
      _callGate.Invoke(() => _portal.SetMaximumSentMessagesPerSameConnection(client, value));
    }
    /// <summary>
    /// Open and Authenticate are separate calls. This facade keeps no connection state, so the
    /// order between them is left to the implementation.
    /// </summary>
    public void Open(SmtpClientHandle client)
    {
      _callGate.Invoke(() => _portal.Open(client));
    }
    public void Authenticate(SmtpClientHandle client)
    {
      _callGate.Invoke(() => _portal.Authenticate(client));
    }
    public string GetServerCapabilities(SmtpClientHandle client)
    {
      return _callGate.Invoke(() => _portal.GetServerCapabilities(client));
    }
    /// <summary>
    /// The message travels as an already-built EML payload. The delivery-notification flags and
    /// format options apply only to this send.
    /// </summary>
    public void SendMessage(SmtpClientHandle client, BinaryPayload eml, DeliveryNotificationOptions deliveryNotificationOptions, SmtpMessageFormatOptions formatOptions)
    {
      _callGate.Invoke(() => _portal.SendMessage(client, eml, deliveryNotificationOptions, formatOptions));
    }
    /// <summary>
    /// Takes the handle to release, so this is not IDisposable.Dispose. The facade itself holds no
    /// client state to release.
    /// </summary>
    public void Dispose(SmtpClientHandle client)
    {
      _callGate.Invoke(() => _portal.Dispose(client));
    }
  }

  /// <summary>
  /// The service-side end of the SMTP boundary. Each method calls the wrapped ISmtpService, and the
  /// catch filter runs before the stack unwinds. Exceptions that ShouldWrap rejects pass through
  /// unchanged; the others are rethrown as IsolatedServiceInvocationException with the original as
  /// the inner exception.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
  internal sealed class SmtpServicePortal : InfiniteMarshalByRefObject
  {
    private readonly ISmtpService _service;
    private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;
    /// <summary>
    /// Both dependencies are fixed at construction and read by every method.
    /// </summary>
    public SmtpServicePortal(ISmtpService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
    {
      _service = service;
      _exceptionPassThroughFilter = exceptionPassThroughFilter;
    }
    [ExcludeFromCodeCoverage]
    public SmtpClientHandle Create(SmtpClientSettings settings, bool cached)
    {
      try
      {
        return _service.Create(settings, cached);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        // The interface and method names are string literals, so renaming a method needs the
        // literal changed too, or the wrapped error will report the old name.
        throw new IsolatedServiceInvocationException("ISmtpService", "Create", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public int GetSendMessageRetryCount(SmtpClientHandle client)
    {
      try
      {
        return _service.GetSendMessageRetryCount(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        // Same pattern as Create: only the literal method name differs in each wrapper below.
        throw new IsolatedServiceInvocationException("ISmtpService", "GetSendMessageRetryCount", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void SetSendMessageRetryCount(SmtpClientHandle client, int value)
    {
      try
      {
        _service.SetSendMessageRetryCount(client, value);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "SetSendMessageRetryCount", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public int GetSendMessageRetryTimeout(SmtpClientHandle client)
    {
      try
      {
        return _service.GetSendMessageRetryTimeout(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "GetSendMessageRetryTimeout", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void SetSendMessageRetryTimeout(SmtpClientHandle client, int value)
    {
      try
      {
        _service.SetSendMessageRetryTimeout(client, value);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "SetSendMessageRetryTimeout", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public int GetMaximumSentMessagesPerSameConnection(SmtpClientHandle client)
    {
      try
      {
        return _service.GetMaximumSentMessagesPerSameConnection(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "GetMaximumSentMessagesPerSameConnection", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void SetMaximumSentMessagesPerSameConnection(SmtpClientHandle client, int value)
    {
      try
      {
        _service.SetMaximumSentMessagesPerSameConnection(client, value);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "SetMaximumSentMessagesPerSameConnection", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void Open(SmtpClientHandle client)
    {
      try
      {
        _service.Open(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "Open", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void Authenticate(SmtpClientHandle client)
    {
      try
      {
        _service.Authenticate(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "Authenticate", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public string GetServerCapabilities(SmtpClientHandle client)
    {
      try
      {
        return _service.GetServerCapabilities(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "GetServerCapabilities", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void SendMessage(SmtpClientHandle client, BinaryPayload eml, DeliveryNotificationOptions deliveryNotificationOptions, SmtpMessageFormatOptions formatOptions)
    {
      try
      {
        // The payload and format options reach the service exactly as the facade received them.
        // Any wrapped failure reports "SendMessage".
        _service.SendMessage(client, eml, deliveryNotificationOptions, formatOptions);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "SendMessage", ex);
      }
    }
    [ExcludeFromCodeCoverage]
    public void Dispose(SmtpClientHandle client)
    {
      try
      {
        // Exceptions thrown while releasing the client are filtered and wrapped like those from
        // any other call.
        _service.Dispose(client);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ISmtpService", "Dispose", ex);
      }
    }
  }
}

namespace Cyledex.AX.Services.Contracts.Dynamics.Metadata
{
  /// <summary>
  /// A serializable key/value pair for one label. Equality compares both strings ordinally.
  /// </summary>
  [Serializable]
  internal struct LabelEntry : IEquatable<LabelEntry>
  {
    private string _key;
    private string _value;
    /// <summary>
    /// Assigns both values as given. Null key or value is allowed, and equality and hashing handle
    /// it.
    /// </summary>
    public LabelEntry(string Key, string Value)
    {
      _key = Key;
      _value = Value;
    }
    public string Key
    {
      readonly get
      {
        return _key;
      }
      set
      {
        _key = value;
      }
    }
    public string Value
    {
      readonly get
      {
        return _value;
      }
      set
      {
        _value = value;
      }
    }
    /// <summary>
    /// Gives "LabelEntry { Key = k, Value = v }", with nothing after "=" for a null member.
    /// </summary>
    public readonly override string ToString()
    {
      var sb = new System.Text.StringBuilder();
      sb.Append("LabelEntry");
      sb.Append(" { ");
      if(PrintMembers(sb))
      sb.Append(' ');
      sb.Append('}');
      return sb.ToString();
    }
    private readonly bool PrintMembers(System.Text.StringBuilder builder)
    {
      builder.Append("Key = ");
      builder.Append((object) Key);
      builder.Append(", Value = ");
      builder.Append((object) Value);
      return true;
    }
    public static bool operator !=(LabelEntry left, LabelEntry right)
    {
      return !(left == right);
    }
    public static bool operator ==(LabelEntry left, LabelEntry right)
    {
      return left.Equals(right);
    }
    public readonly override int GetHashCode()
    {
      // Multiplies the key's hash by a fixed constant and adds the value's hash. Swapping key and
      // value therefore usually changes the result.
      return EqualityComparer<string>.Default.GetHashCode(_key) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_value);
    }
    public readonly override bool Equals(object obj)
    {
      return obj is LabelEntry && Equals((LabelEntry) obj);
    }
    public readonly bool Equals(LabelEntry other)
    {
      return EqualityComparer<string>.Default.Equals(_key, other._key) && EqualityComparer<string>.Default.Equals(_value, other._value);
    }
    /// <summary>
    /// Lets callers write var (key, value) = entry.
    /// </summary>
    public readonly void Deconstruct(out string Key, out string Value)
    {
      Key = this.Key;
      Value = this.Value;
    }
  }

  /// <summary>
  /// Caller-side ILabelBinaryFileReader. It forwards its single call through the call gate to
  /// LabelBinaryFileReaderPortal.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
  [ServiceFacade(typeof(ILabelBinaryFileReader), typeof(LabelBinaryFileReaderPortal), false)]
  internal sealed class LabelBinaryFileReaderFacade : ILabelBinaryFileReader
  {
    private readonly LabelBinaryFileReaderPortal _portal;
    private readonly IsolatedCallGate _callGate;
    private LabelBinaryFileReaderFacade(LabelBinaryFileReaderPortal portal, IsolatedCallGate callGate)
    {
      _portal = portal;
      _callGate = callGate;
    }
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public static LabelBinaryFileReaderFacade Create(object portal, IsolatedCallGate callGate)
    {
      return new LabelBinaryFileReaderFacade((LabelBinaryFileReaderPortal) portal, callGate);
    }
    /// <summary>
    /// A lambda cannot capture an out parameter, so the portal writes into the local entriesCopy
    /// and the result is copied out after Invoke returns. If Invoke throws, the exception
    /// propagates and no value is returned.
    /// </summary>
    public bool TryRead(string filePath, string labelFileId, out LabelEntry[] entries)
    {
      // Initialized to null so the lambda can capture a definitely assigned local.
      LabelEntry[] entriesCopy = null;
      bool read = _callGate.Invoke(() => _portal.TryRead(filePath, labelFileId, out entriesCopy));
      entries = entriesCopy;
      return read;
    }
  }

  /// <summary>
  /// The service-side end for the label reader. It wraps the reader's exceptions in the same
  /// filtered way as the SMTP portal.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough]
  internal sealed class LabelBinaryFileReaderPortal : InfiniteMarshalByRefObject
  {
    private readonly ILabelBinaryFileReader _service;
    private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;
    public LabelBinaryFileReaderPortal(ILabelBinaryFileReader service, ExceptionPassThroughFilter exceptionPassThroughFilter)
    {
      _service = service;
      _exceptionPassThroughFilter = exceptionPassThroughFilter;
    }
    [ExcludeFromCodeCoverage]
    public bool TryRead(string filePath, string labelFileId, out LabelEntry[] entries)
    {
      try
      {
        // The real reader assigns entries, whether it returns true or false.
        return _service.TryRead(filePath, labelFileId, out entries);
      }
      catch(Exception ex) when(_exceptionPassThroughFilter.ShouldWrap(ex))
      {
        throw new IsolatedServiceInvocationException("ILabelBinaryFileReader", "TryRead", ex);
      }
    }
  }
}

namespace Cyledex.AX.Services.Contracts.Documents
{
  /// <summary>
  /// Finds a display version for an assembly. It tries the informational version attribute, then
  /// the file version attribute, then the assembly name's version. It returns null when none of
  /// these yields text.
  /// </summary>
  internal static class AssemblyVersionReader
  {
    /// <summary>
    /// The assembly is passed as a delegate, so any exception from locating it is also caught and
    /// turned into null.
    /// </summary>
    public static string Read(Func<Assembly> assembly)
    {
      try
      {
        Assembly target = assembly();
        string informationalVersion = target.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        if(!string.IsNullOrWhiteSpace(informationalVersion))
        {
          // Drops everything from the first '+' onward. For example, "2.4.1+abc123" gives "2.4.1",
          // and a value with no '+' is returned whole.
          return informationalVersion.Split('+')[0];
        }
        string fileVersion = target.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
        if(!string.IsNullOrWhiteSpace(fileVersion))
        {
          return fileVersion;
        }
        // Version can be null, and the null-conditional returns null in that case.
        return target.GetName().Version?.ToString();
      }
      catch(Exception)
      {
        // Every exception, including one from the delegate, ends as a null result rather than
        // propagating.
        return null;
      }
    }
  }

  [Serializable]
  internal sealed class DocumentConverterResultDto
  {
    /// <summary>
    /// Starts as an empty array, so readers never see null unless a caller assigns it.
    /// </summary>
    public string[] Errors { get; set; } = Array.Empty<string>();
  }

  [Serializable]
  internal sealed class DocumentDiagnosticDto
  {
    public DocumentDiagnosticSeverity Severity { get; set; }
    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public string Message { get; set; } = "";
  }

  /// <summary>
  /// The result of one generation run: diagnostics, the engine version text, and the total whole
  /// milliseconds spent in each phase.
  /// </summary>
  [Serializable]
  internal sealed class DocumentGenerationResultDto
  {
    public DocumentDiagnosticDto[] Diagnostics { get; set; } = Array.Empty<DocumentDiagnosticDto>();
    public string EngineVersion { get; set; }
    public long GenerationDurationMs { get; set; }
    public long ConversionDurationMs { get; set; }
    public long CustomConversionDurationMs { get; set; }
    public long DdspReadDurationMs { get; set; }
  }

  /// <summary>
  /// Keeps one stopwatch per phase. Each Measure call resumes that phase's stopwatch, so repeated
  /// calls add up rather than overwrite. For example, two conversions of 40 ms and 25 ms report 65.
  /// </summary>
  internal sealed class DocumentGenerationTimer
  {
    private readonly Stopwatch _ddspRead = new Stopwatch();
    private readonly Stopwatch _generation = new Stopwatch();
    private readonly Stopwatch _conversion = new Stopwatch();
    private readonly Stopwatch _customConversion = new Stopwatch();

    public T MeasureDdspRead<T>(Func<T> read)
    {
      return Measure<T>(_ddspRead, read);
    }
    public T MeasureGeneration<T>(Func<T> generate)
    {
      return Measure<T>(_generation, generate);
    }
    public T MeasureConversion<T>(Func<T> convert)
    {
      return Measure<T>(_conversion, convert);
    }
    public T MeasureCustomConversion<T>(Func<T> convert)
    {
      return Measure<T>(_customConversion, convert);
    }

    /// <summary>
    /// Reads ElapsedMilliseconds when called, rounded down to whole milliseconds. Phases never
    /// measured report 0.
    /// </summary>
    public DocumentGenerationResultDto ToResult(string engineVersion, DocumentDiagnosticDto[] diagnostics)
    {
      return new DocumentGenerationResultDto()
      {
        Diagnostics = diagnostics,
        EngineVersion = engineVersion,
        GenerationDurationMs = _generation.ElapsedMilliseconds,
        ConversionDurationMs = _conversion.ElapsedMilliseconds,
        CustomConversionDurationMs = _customConversion.ElapsedMilliseconds,
        DdspReadDurationMs = _ddspRead.ElapsedMilliseconds
      };
    }

    /// <summary>
    /// The finally block stops the stopwatch even when the work throws, so time spent in failed
    /// work is still counted. If a phase is measured again inside its own work, the inner Stop also
    /// stops the outer timing early, because Start on a running stopwatch does nothing.
    /// </summary>
    static T Measure<T>(Stopwatch phase, Func<T> work)
    {
      phase.Start();
      try
      {
        return work();
      }
      finally
      {
        phase.Stop();
      }
    }
  }

  /// <summary>
  /// Save settings and document properties for one conversion. Each required member must be set in
  /// the object initializer or the code does not compile. SaveFormat is optional and defaults to
  /// its enum's zero value.
  /// </summary>
  [Serializable]
  internal sealed class DocumentSaveOptionsDto
  {
    public DocSaveFormatDto SaveFormat { get; init; }
    public required string ApplicationName { get; init; }
    public required string ApplicationVersion { get; init; }
    public required string Author { get; init; }
    public required string Category { get; init; }
    public required string Comments { get; init; }
    public required string Company { get; init; }
    public required DateTime DateCreated { get; init; }
    public required DateTime DateLastModified { get; init; }
    public required string Keywords { get; init; }
    public required string Manager { get; init; }
    public required string Subject { get; init; }
    public required string Title { get; init; }
    public required bool ProduceSingleMultiPageTiffImage { get; init; }
    /// <summary>
    /// The timeout is given in whole seconds. This DTO does not check its range.
    /// </summary>
    public required int ConversionTimeoutSeconds { get; init; }
  }

  /// <summary>
  /// Image rendering settings. Both scale factors default to 1, meaning no scaling. The TIFF fields
  /// are optional, and TiffCompression may be null.
  /// </summary>
  [Serializable]
  internal sealed class DocWordImageOptionsDto
  {
    public required string ImageFormat { get; init; }
    public required float DpiX { get; init; }
    public required float DpiY { get; init; }
    public required DocWordImageColorDepthDto ColorDepth { get; init; }
    public required int Quality { get; init; }
    public float ScaleX { get; init; } = 1f;
    public float ScaleY { get; init; } = 1f;
    public bool ProduceSingleMultiPageTiff { get; init; }
    public string? TiffCompression { get; init; }
  }

  /// <summary>
  /// A font sent by value: a family name and the raw font file bytes, which serialization copies.
  /// </summary>
  [Serializable]
  internal sealed class FontDto
  {
    public required string FamilyName { get; init; }
    public required byte[] Data { get; init; }
  }

  /// <summary>
  /// Print settings. CopyCount defaults to 1, and either page-range bound may be null. The DTO
  /// itself does not check that From is less than or equal to To.
  /// </summary>
  [Serializable]
  internal sealed class PrintDocumentDto
  {
    public required string PrinterName { get; init; }
    public int CopyCount { get; init; } = 1;
    public int? PageRangeFrom { get; init; }
    public int? PageRangeTo { get; init; }
    public bool Duplexing { get; init; }
    public bool Collate { get; init; }
  }

  /// <summary>
  /// Facts read from a template. Every string defaults to null, so readers must handle missing
  /// values.
  /// </summary>
  [Serializable]
  internal sealed class TemplateDocumentInfoDto
  {
    public bool IsCyledexAXTemplate { get; set; }
    public string ReportId { get; set; }
    public string ReportGroupId { get; set; }
    public string DataSourceProviderClassName { get; set; }
    public string ErModelMappingGuid { get; set; }
    public string ErModelMappingName { get; set; }
    public string ErDataModelGuid { get; set; }
    public string ErDataModelName { get; set; }
    public string ErSolutionGuid { get; set; }
    public string ErSolutionName { get; set; }
    public string DataSourceType { get; set; }
  }

  /// <summary>
  /// Serializable so it can cross the boundary. The private serialization constructor is what
  /// deserialization calls to rebuild the message.
  /// </summary>
  [Serializable]
  internal sealed class TemplateFileFormatException : Exception
  {
    public TemplateFileFormatException(string message) : base(message)
    {
    }
    TemplateFileFormatException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  /// <summary>
  /// Passed by reference rather than copied, so ProvideLabel calls made on the far side run in the
  /// caller's object.
  /// </summary>
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  internal abstract class XPathLabelCallback : MarshalByRefObject
  {
    /// <summary>
    /// Returning null gives the remoting lease an unlimited lifetime, so the proxy does not expire
    /// while a session still holds it.
    /// </summary>
    public override object InitializeLifetimeService()
    {
      return null;
    }
    /// <summary>
    /// Maps a label code to its text. Subclasses decide what an unknown code returns.
    /// </summary>
    public abstract string ProvideLabel(string labelCode);
  }

  /// <summary>
  /// An immutable handle that wraps a Guid and identifies a session. Equality and hashing use only
  /// the Guid.
  /// </summary>
  [Serializable]
  internal readonly struct XPathSessionHandle : IEquatable<XPathSessionHandle>
  {
    private readonly Guid _value;
    public XPathSessionHandle(Guid Value)
    {
      _value = Value;
    }
    public Guid Value
    {
      get
      {
        return _value;
      }
      // The init accessor allows object initializers and with-expressions but no later mutation.
      init
      {
        _value = value;
      }
    }
    public override string ToString()
    {
      var sb = new System.Text.StringBuilder();
      sb.Append("XPathSessionHandle");
      sb.Append(" { ");
      if(PrintMembers(sb))
      sb.Append(' ');
      sb.Append('}');
      return sb.ToString();
    }
    private bool PrintMembers(System.Text.StringBuilder builder)
    {
      builder.Append("Value = ");
      builder.Append(Value.ToString());
      return true;
    }
    public static bool operator !=(XPathSessionHandle left, XPathSessionHandle right)
    {
      return !(left == right);
    }
    public static bool operator ==(XPathSessionHandle left, XPathSessionHandle right)
    {
      return left.Equals(right);
    }
    public override int GetHashCode()
    {
      return EqualityComparer<Guid>.Default.GetHashCode(_value);
    }
    public override bool Equals(object obj)
    {
      return obj is XPathSessionHandle && Equals((XPathSessionHandle) obj);
    }
    /// <summary>
    /// Two handles are equal exactly when their Guids are equal.
    /// </summary>
    public bool Equals(XPathSessionHandle other)
    {
      return EqualityComparer<Guid>.Default.Equals(_value, other._value);
    }
    public void Deconstruct(out Guid Value)
    {
      Value = this.Value;
    }
  }
}
