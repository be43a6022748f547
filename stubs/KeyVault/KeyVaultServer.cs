// Replacement for Azure Key Vault (REST API subset: secrets get, keys get and sign) and for the Entra ID
// token endpoint it trusts (client-credentials grant). It serves HTTPS on a loopback port with the
// certificate it is given. A request without a token it issued gets the vault's 401 bearer challenge
// naming the vault's tenant. Certificates are held as Key Vault holds them: a secret (base64 PKCS#12)
// and a key of the same name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Cyledex.Stubs.KeyVault
{
    public sealed class KeyVaultServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly X509Certificate2 _tlsCertificate;
        private readonly string _tenantId;
        private readonly string _host;
        private readonly Dictionary<string, string> _applications = new Dictionary<string, string>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly Dictionary<string, List<Secret>> _secrets = new Dictionary<string, List<Secret>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<Key>> _keys = new Dictionary<string, List<Key>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Serves the vault of <paramref name="tenantId"/> as https://{host}:{port}/. Like Azure's
        /// vaults, the host lies in the domain its challenge names (the host less its first label),
        /// so it needs a dot and a name that resolves to loopback (such as vault.localhost).
        /// </summary>
        public KeyVaultServer(X509Certificate2 tlsCertificate, string tenantId, string host)
        {
            _tlsCertificate = tlsCertificate;
            _tenantId = tenantId;
            _host = host;
            _listener.Start();
            Accept();
        }

        /// <summary>The vault's URL, also the Entra ID authority host.</summary>
        public Uri Uri => new Uri($"https://{_host}:{((IPEndPoint)_listener.LocalEndpoint).Port}/");

        public void RegisterApplication(string applicationId, string applicationSecret)
        {
            lock (_applications)
                _applications[applicationId] = applicationSecret;
        }

        /// <summary>Adds a new version of the secret and returns its version.</summary>
        public string SetSecret(string name, string value, string contentType = null)
        {
            var secret = new Secret { Version = NewVersion(), Value = value, ContentType = contentType };
            lock (_secrets)
                Versions(_secrets, name).Add(secret);
            return secret.Version;
        }

        /// <summary>Imports a certificate with its private key: a secret and a key named after it.</summary>
        public string ImportCertificate(string name, X509Certificate2 certificate)
        {
            string version = SetSecret(name, Convert.ToBase64String(certificate.Export(X509ContentType.Pkcs12, "")), "application/x-pkcs12");
            lock (_keys)
                Versions(_keys, name).Add(new Key { Version = version, Rsa = certificate.GetRSAPrivateKey() });
            return version;
        }

        public void Dispose() => _listener.Stop();

        private static string NewVersion() => Guid.NewGuid().ToString("N");

        private static List<T> Versions<T>(Dictionary<string, List<T>> store, string name)
        {
            if (!store.TryGetValue(name, out List<T> versions))
                store[name] = versions = new List<T>();
            return versions;
        }

        private async void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (var ssl = new SslStream(client.GetStream()))
                {
                    ssl.AuthenticateAsServer(_tlsCertificate, false, SslProtocols.Tls12, false);
                    while (ServeOne(ssl))
                    {
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is AuthenticationException || e is ObjectDisposedException)
            {
                // The client went away.
            }
        }

        /// <summary>Reads one HTTP/1.1 request and answers it; false when the connection ends.</summary>
        private bool ServeOne(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
                return false;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            if (headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            var body = new byte[headers.TryGetValue("Content-Length", out string length) ? int.Parse(length) : 0];
            for (int read = 0; read < body.Length;)
                read += stream.Read(body, read, body.Length - read);

            string[] parts = requestLine.Split(' ');
            var uri = new Uri(Uri, parts[1]);
            headers.TryGetValue("Authorization", out string authorization);
            (int status, string json, string challenge) = Handle(parts[0], uri.AbsolutePath.Trim('/').Split('/'), Encoding.UTF8.GetString(body), authorization);

            byte[] content = Encoding.UTF8.GetBytes(json ?? "");
            var response = new StringBuilder($"HTTP/1.1 {status} {(HttpStatusCode)status}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {content.Length}\r\n");
            if (challenge != null)
                response.Append("WWW-Authenticate: ").Append(challenge).Append("\r\n");
            Write(stream, response.Append("\r\n").ToString());
            stream.Write(content, 0, content.Length);
            stream.Flush();
            return true;
        }

        private (int, string, string) Handle(string method, string[] path, string body, string authorization)
        {
            // Entra ID: POST {tenant}/oauth2/v2.0/token
            if (method == "POST" && path.Length == 4 && path[1] == "oauth2" && path[3] == "token")
                return Token(path[0], body);

            string token = authorization != null && authorization.StartsWith("Bearer ") ? authorization.Substring(7) : null;
            bool known;
            lock (_tokens)
                known = token != null && _tokens.Contains(token);
            if (!known)
                return (401, Error("Unauthorized", "AKV10000: Request is missing a Bearer or PoP token."),
                    $"Bearer authorization=\"{Uri}{_tenantId}\", resource=\"https://{_host.Substring(_host.IndexOf('.') + 1)}\"");

            string name = path.Length > 1 ? path[1] : "";
            string version = path.Length > 2 ? path[2] : "";
            if (method == "GET" && path[0] == "secrets")
            {
                Secret secret;
                lock (_secrets)
                    secret = Find(_secrets, name, version);
                if (secret == null)
                    return (404, Error("SecretNotFound", $"A secret with (name/id) {name} was not found in this key vault."), null);
                return (200, $"{{\"value\":{Quote(secret.Value)},\"id\":{Quote(Id("secrets", name, secret.Version))}," +
                    (secret.ContentType == null ? "" : $"\"contentType\":{Quote(secret.ContentType)},") + "\"attributes\":{\"enabled\":true}}", null);
            }

            if (path[0] == "keys")
            {
                Key key;
                lock (_keys)
                    key = Find(_keys, name, version);
                if (key == null)
                    return (404, Error("KeyNotFound", $"A key with (name/id) {name} was not found in this key vault."), null);
                string kid = Id("keys", name, key.Version);
                if (method == "GET" && path.Length <= 3)
                {
                    RSAParameters rsa = key.Rsa.ExportParameters(false);
                    return (200, $"{{\"key\":{{\"kid\":{Quote(kid)},\"kty\":\"RSA\",\"key_ops\":[\"sign\",\"verify\"],\"n\":{Quote(Base64Url(rsa.Modulus))},\"e\":{Quote(Base64Url(rsa.Exponent))}}},\"attributes\":{{\"enabled\":true}}}}", null);
                }

                if (method == "POST" && path.Length == 4 && path[3] == "sign")
                {
                    string algorithm = Field(body, "alg");
                    byte[] digest = FromBase64Url(Field(body, "value"));
                    HashAlgorithmName hash = new HashAlgorithmName("SHA" + algorithm.Substring(2));
                    RSASignaturePadding padding = algorithm.StartsWith("PS") ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
                    if (!algorithm.StartsWith("RS") && !algorithm.StartsWith("PS"))
                        return (400, Error("BadParameter", $"The algorithm {algorithm} does not fit an RSA key."), null);
                    return (200, $"{{\"kid\":{Quote(kid)},\"value\":{Quote(Base64Url(key.Rsa.SignHash(digest, hash, padding)))}}}", null);
                }
            }

            return (400, Error("BadParameter", $"{method} /{string.Join("/", path)} is not supported."), null);
        }

        private (int, string, string) Token(string tenant, string body)
        {
            Dictionary<string, string> form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
            form.TryGetValue("client_id", out string applicationId);
            form.TryGetValue("client_secret", out string secret);
            bool valid;
            lock (_applications)
                valid = tenant == _tenantId && applicationId != null && _applications.TryGetValue(applicationId, out string registered) && registered == secret;
            if (!valid)
                return (401, "{\"error\":\"invalid_client\",\"error_description\":\"AADSTS7000215: Invalid client secret provided.\"}", null);

            string token = Base64Url(Guid.NewGuid().ToByteArray()) + Base64Url(Guid.NewGuid().ToByteArray());
            lock (_tokens)
                _tokens.Add(token);
            return (200, $"{{\"token_type\":\"Bearer\",\"expires_in\":3600,\"ext_expires_in\":3600,\"access_token\":{Quote(token)}}}", null);
        }

        private string Id(string collection, string name, string version) => $"{Uri}{collection}/{name}/{version}";

        private static T Find<T>(Dictionary<string, List<T>> store, string name, string version) where T : Versioned =>
            store.TryGetValue(name, out List<T> versions)
                ? (version.Length == 0 ? versions.LastOrDefault() : versions.FirstOrDefault(v => v.Version == version))
                : null;

        private static string Error(string code, string message) => $"{{\"error\":{{\"code\":{Quote(code)},\"message\":{Quote(message)}}}}}";

        private static string Field(string json, string name) =>
            Regex.Match(json, "\"" + name + "\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;

        private static string Quote(string value)
        {
            var builder = new StringBuilder("\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\')
                    builder.Append('\\').Append(c);
                else if (c < ' ')
                    builder.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    builder.Append(c);
            }

            return builder.Append('"').ToString();
        }

        private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static byte[] FromBase64Url(string text)
        {
            string base64 = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
        }

        private static string ReadLine(Stream stream)
        {
            var line = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                line.Add((byte)b);
            if (b < 0 && line.Count == 0)
                return null;
            return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private abstract class Versioned
        {
            public string Version { get; set; }
        }

        private sealed class Secret : Versioned
        {
            public string Value { get; set; }
            public string ContentType { get; set; }
        }

        private sealed class Key : Versioned
        {
            public RSA Rsa { get; set; }
        }
    }
}
