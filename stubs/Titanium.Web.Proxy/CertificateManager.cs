// Stands in for Titanium.Web.Proxy (the HTTP(S) proxy library that Conveyor's reverse proxy is built on), which no
// package registry serves. Only the members that Conveyor calls: a root certificate authority and the server
// certificates it signs, made with BouncyCastle and kept in isolated storage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace Titanium.Web.Proxy.Network
{
    /// <summary>
    /// Titanium also offers a DefaultWindows engine; this stub has only BouncyCastle.
    /// </summary>
    public enum CertificateEngine
    {
        BouncyCastle
    }

    public class CertificateManager
    {
        private const string DefaultRootName = "Titanium Root Certificate Authority";
        private readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);
        private readonly string rootCertificateName;
        private readonly string rootCertificateIssuerName;
        private readonly Action<Exception> exceptionFunc;
        private readonly SecureRandom random = new SecureRandom();
        private byte[] rootPfx;

        public CertificateManager(string rootCertificateName, string rootCertificateIssuerName, bool userTrustRootCertificate,
            bool machineTrustRootCertificate, bool trustRootCertificateAsAdmin, Action<Exception> exceptionFunc)
        {
            this.rootCertificateName = rootCertificateName ?? DefaultRootName;
            this.rootCertificateIssuerName = rootCertificateIssuerName ?? this.rootCertificateName;
            UserTrustRoot = userTrustRootCertificate;
            this.exceptionFunc = exceptionFunc;
            CertificateStorage = new IsolatedStorageCertificateCache(RootCertificateValidDays, 30);
        }

        public CertificateEngine CertificateEngine { get; set; } = CertificateEngine.BouncyCastle;

        public IsolatedStorageCertificateCache CertificateStorage { get; set; }

        /// <summary>Keep the server certificates in CertificateStorage as well as in memory.</summary>
        public bool SaveFakeCertificates { get; set; }

        public int RootCertificateValidDays { get; set; } = 730;

        /// <summary>Add the root certificate to the current user's trusted roots.</summary>
        public bool UserTrustRoot { get; set; }

        public X509Certificate2 RootCertificate { get; private set; }

        internal event EventHandler RootCertificateReissued;

        /// <summary>
        /// Loads the stored root certificate, else makes one (and stores it when asked); true when there is one.
        /// </summary>
        public bool CreateRootCertificate(bool persistToFile = true)
        {
            lock (certificates)
            {
                if (RootCertificate != null)
                {
                    return true;
                }
                var stored = CertificateStorage.LoadRootCertificate(rootCertificateName);
                if (stored != null && !CertificateStorage.IsRootExpired(FromPfx(stored)))
                {
                    rootPfx = stored;
                    RootCertificate = FromPfx(stored);
                    return true;
                }
                try
                {
                    rootPfx = MakeCertificate(rootCertificateName, null);
                    RootCertificate = FromPfx(rootPfx);
                    if (persistToFile)
                    {
                        CertificateStorage.SaveRootCertificate(rootCertificateName, rootPfx);
                    }
                }
                catch (Exception exception)
                {
                    exceptionFunc?.Invoke(exception);
                }
                return RootCertificate != null;
            }
        }

        /// <summary>
        /// Makes sure there is a root certificate and, when asked for the user, that the user trusts it.
        /// </summary>
        public void EnsureRootCertificate(bool userTrustRootCertificate, bool machineTrustRootCertificate, bool trustRootCertificateAsAdmin)
        {
            // This stub ignores machineTrustRootCertificate and trustRootCertificateAsAdmin, so
            // the root can only be trusted for the current user. Titanium uses those flags to
            // trust the root in the local machine store as well.
            if (!CreateRootCertificate(true) || !(userTrustRootCertificate && UserTrustRoot))
            {
                return;
            }
            try
            {
                using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);
                    if (store.Certificates.Find(X509FindType.FindByThumbprint, RootCertificate.Thumbprint, false).Count == 0)
                    {
                        store.Add(new X509Certificate2(RootCertificate.Export(X509ContentType.Cert)));
                    }
                }
            }
            catch (Exception exception)
            {
                exceptionFunc?.Invoke(exception);
            }
        }

        /// <summary>
        /// Replaces a stored root certificate that has expired, and the server certificates it signed.
        /// </summary>
        public void CheckRootCertificateValid()
        {
            var stored = CertificateStorage.LoadRootCertificate(rootCertificateName);
            if (stored != null && CertificateStorage.IsRootExpired(FromPfx(stored)))
            {
                lock (certificates)
                {
                    certificates.Clear();
                    CertificateStorage.Clear();
                    RootCertificate = null;
                    rootPfx = null;
                }
                if (CreateRootCertificate(true))
                {
                    RootCertificateReissued?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The server certificate, signed by the root certificate, for the host of the given URL (or host name).
        /// </summary>
        public X509Certificate2 GetCertificateFor(string url)
        {
            var host = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.Host : url;
            if (string.IsNullOrEmpty(host) || !CreateRootCertificate(true))
            {
                return null;
            }
            lock (certificates)
            {
                if (certificates.TryGetValue(host, out X509Certificate2 certificate))
                {
                    return certificate;
                }
                var pfx = SaveFakeCertificates ? CertificateStorage.LoadCertificate(host) : null;
                if (pfx == null)
                {
                    pfx = MakeCertificate(host, rootPfx);
                    if (SaveFakeCertificates)
                    {
                        CertificateStorage.SaveCertificate(host, pfx);
                    }
                }
                certificate = FromPfx(pfx);
                certificates[host] = certificate;
                return certificate;
            }
        }

        private static X509Certificate2 FromPfx(byte[] pfx)
        {
            return new X509Certificate2(pfx, "", X509KeyStorageFlags.Exportable);
        }

        /// <summary>
        /// A new certificate with its private key, as PKCS#12 bytes: the root when signedBy (the root's PKCS#12) is
        /// null, else a server certificate for the host that the root signs.
        /// </summary>
        private byte[] MakeCertificate(string subject, byte[] signedBy)
        {
            var keyGenerator = new RsaKeyPairGenerator();
            keyGenerator.Init(new KeyGenerationParameters(random, 2048));
            var keyPair = keyGenerator.GenerateKeyPair();

            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(long.MaxValue), random));
            generator.SetSubjectDN(new X509Name("CN=" + subject));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetPublicKey(keyPair.Public);
            AsymmetricKeyParameter signingKey;
            if (signedBy == null)
            {
                generator.SetIssuerDN(new X509Name("CN=" + rootCertificateIssuerName));
                generator.SetNotAfter(DateTime.UtcNow.AddDays(RootCertificateValidDays));
                generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
                generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign | KeyUsage.DigitalSignature));
                signingKey = keyPair.Private;
            }
            else
            {
                var issuer = new Pkcs12Store(new MemoryStream(signedBy), new char[0]);
                var issuerAlias = issuer.Aliases.Cast<string>().First(issuer.IsKeyEntry);
                generator.SetIssuerDN(issuer.GetCertificate(issuerAlias).Certificate.SubjectDN);
                generator.SetNotAfter(DateTime.UtcNow.AddDays(CertificateStorage.CertificateValidDays));
                var name = IPAddress.TryParse(subject, out IPAddress address)
                    ? new GeneralName(GeneralName.IPAddress, subject)
                    : new GeneralName(GeneralName.DnsName, subject);
                generator.AddExtension(X509Extensions.SubjectAlternativeName, false, new GeneralNames(name));
                generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.IdKPServerAuth));
                signingKey = issuer.GetKey(issuerAlias).Key;
            }
            X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", signingKey, random));

            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry(subject, new AsymmetricKeyEntry(keyPair.Private), new[] { new X509CertificateEntry(certificate) });
            using (var pfx = new MemoryStream())
            {
                store.Save(pfx, new char[0], random);
                return pfx.ToArray();
            }
        }
    }

    /// <summary>
    /// Keeps certificates with their private keys in the user's isolated storage. A server certificate older than
    /// the given number of days is made again; a root certificate older than its days has expired.
    /// </summary>
    public class IsolatedStorageCertificateCache
    {
        private readonly int rootCertificateValidDays;

        public IsolatedStorageCertificateCache(int rootCertificateValidDays, int certificateValidDays)
        {
            this.rootCertificateValidDays = rootCertificateValidDays;
            CertificateValidDays = certificateValidDays;
        }

        internal int CertificateValidDays { get; }

        internal bool IsRootExpired(X509Certificate2 certificate)
        {
            return certificate.NotAfter < DateTime.Now || certificate.NotBefore.AddDays(rootCertificateValidDays) < DateTime.Now;
        }

        internal byte[] LoadRootCertificate(string name)
        {
            return Load("root-" + name);
        }

        internal void SaveRootCertificate(string name, byte[] pfx)
        {
            Save("root-" + name, pfx);
        }

        internal byte[] LoadCertificate(string host)
        {
            var pfx = Load("host-" + host);
            return pfx != null && new X509Certificate2(pfx, "").NotBefore.AddDays(CertificateValidDays) > DateTime.Now ? pfx : null;
        }

        internal void SaveCertificate(string host, byte[] pfx)
        {
            Save("host-" + host, pfx);
        }

        /// <summary>Removes every stored server certificate.</summary>
        internal void Clear()
        {
            using (var storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                foreach (var file in storage.GetFileNames("host-*"))
                {
                    storage.DeleteFile(file);
                }
            }
        }

        private static string FileName(string key)
        {
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                key = key.Replace(c, '_');
            }
            return key + ".pfx";
        }

        private byte[] Load(string key)
        {
            using (var storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!storage.FileExists(FileName(key)))
                {
                    return null;
                }
                using (var stream = storage.OpenFile(FileName(key), FileMode.Open, FileAccess.Read))
                using (var bytes = new MemoryStream())
                {
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }

        private void Save(string key, byte[] bytes)
        {
            using (var storage = IsolatedStorageFile.GetUserStoreForAssembly())
            using (var stream = storage.OpenFile(FileName(key), FileMode.Create, FileAccess.Write))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
