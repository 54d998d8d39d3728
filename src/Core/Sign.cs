/*
 * Holds the single signing context for the process and signs messages with it. _contextLock guards
 * both the context and the reference to the background load thread. Loading, unloading and signing
 * all run under that lock, and the before and after events are raised while it is held. A load
 * picks its certificate through LoadAnyCertificate, which can change the configured default
 * certificate along the way.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Classes;
using Core.Services;

namespace Core
{
    public class Sign
    {
        private readonly object _contextLock = new object();
        private SELRABEX.Common.Helpers.ADCrypto.Context _context;
        private Thread _loadCertificateThread;

        public static Sign Instance => _instance_;
        private static readonly Sign _instance_ = new Sign();        

        /// <summary>
        /// Returns 0 when no context is loaded.
        /// </summary>
        public long IdCertificate
        {
            get
            {
                lock (_contextLock)
                {
                    return _context?.SignerCertificate.IdCertificate ?? 0;
                }
            }
        }

        /// <summary>
        /// Reads _context without the lock, so the answer may already be stale when it is used.
        /// </summary>
        public bool IsKeyLoadedNolock => _context != null;

        public bool IsKeyLoaded
        {
            get
            {
                lock (_contextLock)
                {
                    return _context != null;
                }
            }
        }

        public bool DenyUnload { get; set; }

        public event AfterCerificateManipulationHandle AfterCerificateManipulation;
        public event BeforeCerificateManipulationHandle BeforeCerificateManipulation;

        /// <summary>
        /// The lock is held for the whole call, so an unload cannot drop the context part-way
        /// through signing. Returns null when no key is present after one load request, or when
        /// ADCrypto.SignMessage reports failure.
        /// </summary>
        public byte[] SignMessage(string unSignedMessage)
        {
            lock (_contextLock)
            {
                if (!IsKeyLoaded)
                {
                    // With a single argument, LoadCerificate takes the background path with a test
                    // signature.
                    Instance.LoadCerificate(true);
                }
                if (!IsKeyLoaded)
                {
                    return null;
                }
                byte[] result;
                return ADCrypto.SignMessage(unSignedMessage, _context.SignerCertificate.Certificate, false, out result) ? result : null;
            }
        }
       
        /// <summary>
        /// Always passes newThread as true, so a true argument loads on a background thread and a
        /// false one loads on the caller's thread.
        /// </summary>
        public void LoadCerificate(bool singTestMessage)
        {
          LoadCerificate(singTestMessage, true);
        }
        
        /// <summary>
        /// Only a load with a test signature may run on a background thread, and only one such
        /// thread is started at a time. Both paths throw if a context already exists; a background
        /// load that finds one made while it waited for the lock ends without loading.
        /// </summary>
        public void LoadCerificate(bool singTestMessage, bool newThread)
        {
            var background = singTestMessage && newThread;
            // The body runs entirely under _contextLock, so the Before and After handlers run
            // inside the lock on whichever thread performs the load.
            ThreadStart act = delegate
            {
                lock (_contextLock)
                {
                    if (_context != null)
                    {
                        if (background)
                        {
                            // Clears the thread reference only when it points at this thread,
                            // leaving any other recorded load alone.
                            if (_loadCertificateThread == Thread.CurrentThread)
                            {
                                _loadCertificateThread = null;
                            }
                            return;
                        }
                        throw new InvalidOperationException("Контекст шифрования уже создан");
                    }
                    BeforeCerificateManipulation?.Invoke();

                    LogFileManager.AddInfo(">> LoadCerificate", "crypto");
                    ADCrypto.Context context;
                    // With masterOnly false, every search stage may run and the configured default
                    // may change.
                    var result = LoadAnyCertificate(out context, singTestMessage, false);
                    // The context is kept only when it carries a signer certificate. Otherwise
                    // _context stays null and the After event reports false.
                    if (result && context.SignerCertificate != null)
                    {
                        lock (_contextLock)
                        {
                            _context = context;
                        }
                    }
                    LogFileManager.AddInfo($"<< LoadCerificate {IsKeyLoaded}", "crypto");

                    // Cleared however the load ended, so the next background request can start a
                    // new thread.
                    _loadCertificateThread = null;
                    AfterCerificateManipulation?.Invoke(IsKeyLoaded);
                }
            };
            if (singTestMessage && newThread)
            {
                lock (_contextLock)
                {
                    if (_context != null)
                    {
                        throw new InvalidOperationException("Контекст шифрования уже создан");
                    }

                    // While a background load is pending, a further request returns at once
                    // without starting another thread.
                    if (_loadCertificateThread != null)
                        return;

                    _loadCertificateThread = CoreHelper.GetThread(act, true, "Certificate Load Thread");
                    _loadCertificateThread.Start();
                }
            }
            else
            {
                act.Invoke();
            }
        }

        /// <summary>
        /// With no context loaded, returns at once: neither event is raised and the closing log
        /// line is not written.
        /// </summary>
        public void UnloadCerificate()
        {
            LogFileManager.AddInfo(">> UnloadCerificate", "crypto");
            lock (_contextLock)
            {
                if (_context == null)
                {
                    return;
                }
                BeforeCerificateManipulation?.Invoke();
                if (_context != null)
                {
                    ADCrypto.UnloadContext(_context);
                    _context = null;
                }
                AfterCerificateManipulation?.Invoke(IsKeyLoaded);
            }
            LogFileManager.AddInfo("<< UnloadCerificate", "crypto");
        }

        /// <summary>
        /// Static and never touches _context, so the caller decides whether to keep the result.
        /// With masterOnly set, every stage accepts only UserPKI certificates, the last stage is
        /// skipped and the configured default is left unchanged.
        /// </summary>
        public static bool LoadAnyCertificate(out ADCrypto.Context context, bool singTestMessage, bool masterOnly)
        {
            var defaultCertificate = DataStorageShared.ClientCertificates[AppConfig.Common.IdDefaultCertificate];
            var success = false;

            // Set to null first so the out value is assigned even when no stage runs.
            context = null;

            //  попытаемся загрузить основной сертификат
            if (defaultCertificate != null && defaultCertificate.State == CertificateStateType.Active
                && (!masterOnly || defaultCertificate.Type == CertificateType.UserPKI))
            {
                if (ADCrypto.LoadContext(defaultCertificate.Certificate, out context, singTestMessage, defaultCertificate.Alias))
                {
                    context.SignerCertificate = defaultCertificate;
                    success = true;
                }
            }
            //  если не получилось, попытаемся загрузить пользовательские сертификаты (которые не равны основному)
            if (!success)
            {
                foreach (var certificate in DataStorageShared.ClientCertificates)
                {
                    if (certificate.Key != AppConfig.Common.IdDefaultCertificate)
                    {
                        if (certificate.Value.State == CertificateStateType.Active && certificate.Value.Type==CertificateType.UserPKI)
                        {
                            if (ADCrypto.LoadContext(certificate.Value.Certificate, out context, singTestMessage, certificate.Value.Alias))
                            {
                                if (!masterOnly)
                                {
                                    // A user certificate that loads becomes the new configured
                                    // default only when masterOnly is false.
                                    AppConfig.Common.IdDefaultCertificate = certificate.Key;
                                }
                                context.SignerCertificate = certificate.Value;
                                success = true;
                                break;
                            }
                        }
                    }
                }
            }
            //  если не получилось, попытаемся загрузить любой другой сертификат
            if (!success && !masterOnly)
            {
                // Tries active certificates that are not UserPKI, skipping the default id. The
                // first one that loads becomes the configured default.
                foreach (var certificate in DataStorageShared.ClientCertificates)
                {
                    if (certificate.Key != AppConfig.Common.IdDefaultCertificate)
                    {
                        if (certificate.Value.State == CertificateStateType.Active && certificate.Value.Type != CertificateType.UserPKI)
                        {
                            if (ADCrypto.LoadContext(certificate.Value.Certificate, out context, singTestMessage, certificate.Value.Alias))
                            {
                                AppConfig.Common.IdDefaultCertificate = certificate.Key;
                                context.SignerCertificate = certificate.Value;
                                success = true;
                                break;
                            }
                        }
                    }
                }                
            }
            if (!success)
            {
                LogFileManager.AddInfo("<< LoadCerificate false: не получен открытый ключ", "crypto");
                // A failed LoadContext in an earlier stage may have left a value in context, so it
                // is reset here and every failure returns null. The outcome is tracked as a Failed
                // or Success metric event.
                context = null;
                TorlafenMetricaService.Instance.TrackEvent("Auth. Certificate", "Failed", null, null);
            }
            else
            {
                TorlafenMetricaService.Instance.TrackEvent("Auth. Certificate", "Success", null, null);
            }
            return success;
        }
    }
}
