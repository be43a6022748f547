/*
 * Returns the node an XPath selects in an XmlDocument, or builds the element chain the path
 * describes when nothing matches. Building walks the path step by step, reusing each existing
 * ancestor and appending new elements under the last one found, so the deepest step is returned.
 */
using System;
using System.Xml;

namespace Cyledex.AX.Framework.Extensions
{
    public static class XmlExtensions
    {
        public static XmlNode EnsureSingleNode(this XmlDocument document, string xpath)
        {
            return EnsureSingleNode(document, xpath, null);
        }

        public static XmlNode EnsureSingleNode(this XmlDocument document, string xpath, XmlNamespaceManager nsmgr)
        {
            string path = null;
            XmlNode result;
            XmlNode singleNode = document.SelectSingleNode(xpath, nsmgr);
            if (singleNode != null)
            {
                result = singleNode;
            }
            else
            {
                // Path syntax is checked only when the lookup fails; building needs every step
                // spelled out from the root, so descendant axes, wildcards and relative paths are
                // refused.
                if (xpath.Contains("//") || xpath.Contains("*") || !xpath.StartsWith("/"))
                {
                    throw new ArgumentOutOfRangeException("xpath", "XPath without fully qualified path is not supported (" + xpath + ").");
                }
                string[] parts = xpath.Split(new char[]
                {
            '\\',
            '/'
                }, StringSplitOptions.RemoveEmptyEntries);
                // Each pass extends the prefix by one step, e.g. "/a/b/c" with only /a present
                // selects /a, creates b under it, then creates c under b and returns c.
                path = "";
                XmlNode parentNode = document;
                int i = 0;
                while (i < parts.Length)
                {
                    path = path + "/" + parts[i];
                    XmlNode newNode = document.SelectSingleNode(path, nsmgr);
                    if (newNode != null)
                    {
                        parentNode = newNode;
                    }
                    else
                    {
                        // A step such as "x:item" takes its namespace URI from the manager's
                        // binding for "x"; an unprefixed step gets a null URI.
                        string[] nsParts = parts[i].Split(new char[]
                        {
                    ':'
                        });
                        string nsPrefix = null;
                        if (nsParts.Length > 1)//namespace prefix present
                        {
                            nsPrefix = nsParts[0];
                        }
                        string namespaceURI = null;
                        if (!string.IsNullOrEmpty(nsPrefix))
                        {
                            namespaceURI = nsmgr.LookupNamespace(nsPrefix);
                        }
                        XmlNode currentNode = document.CreateNode(XmlNodeType.Element, parts[i], namespaceURI);
                        parentNode.AppendChild(currentNode);
                        parentNode = currentNode;
                    }
                    i++;
                }
                result = parentNode;
            }
            return result;
        }
    }
}
