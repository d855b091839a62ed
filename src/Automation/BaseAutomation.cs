/*
 * Holds the owning extension and the two delegates given at construction for automation facades,
 * and turns the disconnection delegate into access checks. Derived facades call
 * ThrowIfNotAccessible before work that needs a connected platform. Dispose drops the owner
 * reference, after which OwnerPlatform and OwnerExtension return null.
 */
using System;
using System.Runtime.InteropServices;
using torneTec.PlatformManagement.Foundation.Utils;
using torneTec.PlatformManagement.Foundation.Resources;
using torneTec.InterfaceDefinitions.PlatformManagement;
using torneTec.InterfaceDefinitions.PlatformManagement.Internal;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformInterfaces;
using torneTec.PhsExperimentAdapter.Properties;
using torneTec.PlatformManagement.Foundation;
using torneTec.PlatformManagement.Foundation.Discovery;
using torneTec.InterfaceDefinitions.PlatformManagement.PlatformObjects;
using torneTec.PlatformAdapterObjects;
using torneTec.PlatformObjects.Common.Resources;
using torneTec.InterfaceDefinitions.PlatformManagement.Discovery;

namespace torneTec.PhsExperimentAdapter.Automation
{
    public abstract class BaseAutomation : DisposableClass, IPlatformFacadeBase
    {
        ExtensionNGBase owner;
        protected abstract object GetProperty(string identifier);

        protected IsAutomatedDelegate IsAutomated { get; set; }

        protected IsDisconnectedDelegate IsDisconnected { get; set; }

        public BaseAutomation(ExtensionNGBase owner, IsDisconnectedDelegate isDisconnected, IsAutomatedDelegate isAutomated)
        {
            this.owner = owner;
            IsAutomated = isAutomated;
            IsDisconnected = isDisconnected;
        }

        public IPlatformObject OwnerPlatform
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// Null when the owner is not a PhsExperimentAdapter, because the cast uses as.
        /// </summary>
        protected PhsExperimentAdapter OwnerExtension
        {
            get
            {
                return this.owner as PhsExperimentAdapter;
            }
        }

        /// <summary>
        /// Accessibility defaults to false: with no IsDisconnected delegate the platform counts as
        /// not accessible, so ThrowIfNotAccessible throws.
        /// </summary>
        protected bool IsOwnerPlatformAccessible()
        {
            bool accessible = false;
            if (IsDisconnected != null)
            {
                accessible = !IsDisconnected();
            }
            return accessible;
        }

        /// <summary>
        /// The caller builds the exception in advance so each member can throw its own message; it
        /// is thrown only when the platform is not accessible.
        /// </summary>
        protected void ThrowIfNotAccessible(Exception ex)
        {
            if (!this.IsOwnerPlatformAccessible())
                throw ex;
        }

        protected void ThrowIfNotAccessible()
        {
            ThrowIfNotAccessible(new COMException("This operation isn't executable due to the platform state"));
        }


        protected override void Dispose(bool disposing)
        {
            // The owner reference is cleared only on an explicit dispose that has not run before;
            // base disposal follows in every case.
            if (disposing && !Disposed)
            {
                owner = null;
            }
            base.Dispose(disposing);
        }
    }
}
