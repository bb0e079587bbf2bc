/*
 * Contract for a bundle-selling flow that also takes offer, close and key-entry results, and
 * signals completion through an event.
 */
using System;
using Monetization.Payments;
using Monetization.ResultHandlers;

namespace Monetization.Wizards.Mega
{
    public interface IMegaPackSellingWizard : IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler
    {
        event Action Completed;
        void HandlePayFromPrice(IOffer offer);
        void Start();
    }
}
