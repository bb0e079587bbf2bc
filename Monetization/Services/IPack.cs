/*
 * Pack contract: activation by key, install state, license lookup and an activation event.
 */
using System;
using Common.Tools.License;

namespace Monetization.Services
{
    public interface IPack
    {
        void Activate(string key);
        bool IsInstalled { get; }
        ILicense GetLicense();
        event Action<IPack> Activated;
    }
}
