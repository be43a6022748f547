/*
 * Holds one broken validation rule as a property name, a message and a severity, all set once by
 * the internal constructor. It also ranks severities to find the most severe rule in a set.
 * TryGetHighestBrokenValidationRuleSeverity walks the rules and compares each severity through
 * GetSeverityComparissonIndex, which maps Information, Warning and Error to 1, 2 and 3.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Represents a validation rule violated for some property.
    /// </summary>
    [ComVisible(true)]
    public class BrokenValidationRule
    {
        private string m_propertyName;
        private string m_message;
        private BrokenRuleSeverity m_severity;

        /// <summary>
        /// Only code in the same assembly can create rules, and the private setters keep them
        /// unchanged afterwards.
        /// </summary>
        internal BrokenValidationRule(string propertyName, string message, BrokenRuleSeverity severity)
        {
            PropertyName = propertyName;
            Message = message;
            Severity = severity;
        }
        /// <summary>
        /// Gets the name of the property for which the validation rule is violated.
        /// </summary>
        public string PropertyName
        {
            get { return m_propertyName; }
            private set { m_propertyName = value; }
        }
        /// <summary>
        /// Gets the message explaining the cause of the validation rule violation.
        /// </summary>
        public string Message
        {
            get { return m_message; }
            private set { m_message = value; }
        }
        /// <summary>
        /// Gets the severity of the broken rule.
        /// </summary>
        public BrokenRuleSeverity Severity
        {
            get { return m_severity; }
            private set { m_severity = value; }
        }

        internal static bool TryGetHighestBrokenValidationRuleSeverity(IEnumerable<BrokenValidationRule> brokenValidationRules, out BrokenRuleSeverity highestBrokenRuleSeverity)
        {
            // Starts from the lowest rank, so an empty sequence leaves the out value at
            // Information and returns false.
            highestBrokenRuleSeverity = BrokenRuleSeverity.Information;

            int higherSeverityIndex = GetSeverityComparissonIndex(highestBrokenRuleSeverity);
            var hasAnyBrokenRules = false;

            foreach (BrokenValidationRule brokenRule in brokenValidationRules)
            {
                hasAnyBrokenRules = true;
                // Strictly greater means only a more severe rule replaces the current one.
                // Example: Warning, Information, Error gives 2 over 1 (take Warning), then 1 not
                // over 2, then 3 over 2, ending at Error with true.
                if (GetSeverityComparissonIndex(brokenRule.Severity) > higherSeverityIndex)
                {
                    highestBrokenRuleSeverity = brokenRule.Severity;

                    higherSeverityIndex = GetSeverityComparissonIndex(highestBrokenRuleSeverity);
                }
            }

            return hasAnyBrokenRules ? true : false;
        }

        /// <summary>
        /// Ranks are set explicitly here rather than taken from the enum's numeric values. Any
        /// value outside the three cases throws, which also aborts a running
        /// TryGetHighestBrokenValidationRuleSeverity.
        /// </summary>
        internal static int GetSeverityComparissonIndex(BrokenRuleSeverity severity)
        {
            switch (severity)
            {
                case BrokenRuleSeverity.Information:
                    return 1;
                case BrokenRuleSeverity.Warning:
                    return 2;
                case BrokenRuleSeverity.Error:
                    return 3;

                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), ResourceStrings2.DecodeString(1197271986), severity));
            }
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
