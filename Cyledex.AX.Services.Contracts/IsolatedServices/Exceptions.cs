using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyledex.IsolatedServices
{
    /// <summary>
    /// Carries an exception across an application domain boundary as text, so that exceptions whose
    /// type is not serializable, or not loaded on the other side, still arrive with their type and
    /// details.
    /// </summary>
    [Serializable]
    public class IsolatedServiceException : Exception
    {
        public IsolatedServiceException(Exception exception)
            : this(exception.Message, exception)
        {
        }

        public IsolatedServiceException(string message, Exception exception)
            : base(message)
        {
            OriginalExceptionTypeFullName = exception?.GetType().FullName;
            OriginalExceptionDescription = exception?.ToString();
        }

        protected IsolatedServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            OriginalExceptionTypeFullName = info.GetString(nameof(OriginalExceptionTypeFullName));
            OriginalExceptionDescription = info.GetString(nameof(OriginalExceptionDescription));
        }

        public string OriginalExceptionTypeFullName { get; }

        public string OriginalExceptionDescription { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(OriginalExceptionTypeFullName), OriginalExceptionTypeFullName);
            info.AddValue(nameof(OriginalExceptionDescription), OriginalExceptionDescription);
        }
    }

    /// <summary>
    /// Thrown by a portal when its service fails; names the contract and the member that failed.
    /// </summary>
    [Serializable]
    public sealed class IsolatedServiceInvocationException : IsolatedServiceException
    {
        public IsolatedServiceInvocationException(string contractName, string methodName, Exception exception)
            : base($"{contractName}.{methodName} failed: {exception.Message}", exception)
        {
        }

        private IsolatedServiceInvocationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

namespace Cyledex.IsolatedServices.Exceptions
{
    /// <summary>
    /// Thrown when the isolated domains break a contract rule; lists every violation found.
    /// </summary>
    [Serializable]
    public sealed class IsolatedServicesValidationException : Exception
    {
        public IsolatedServicesValidationException(IReadOnlyList<string> violations)
            : base("Isolated services validation failed:" + Environment.NewLine + string.Join(Environment.NewLine, violations))
        {
            Violations = violations;
        }

        public IReadOnlyList<string> Violations { get; }
    }
}
