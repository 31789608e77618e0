// Stand-in for UnityEngine.Networking.CertificateHandler
namespace UnityEngine.Networking
{
    /// <summary>Decides whether an HTTPS server's certificate is accepted; the base class accepts none.</summary>
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) { return false; }

        internal bool Validate(byte[] certificateData) { return ValidateCertificate(certificateData); }
    }
}
