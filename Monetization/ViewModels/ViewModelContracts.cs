using System;

namespace Monetization.ViewModels
{
    public interface IViewModelWithVisibility
    {
        bool IsVisible { get; set; }
    }

    public interface IOfferViewModel : IViewModelWithVisibility
    {
    }

    public interface IDiscountOfferViewModel : IViewModelWithVisibility
    {
    }

    public interface IEnterKeyViewModel : IViewModelWithVisibility
    {
    }

    public interface IWaitingKeyViewModel : IViewModelWithVisibility
    {
    }

    public interface ISurveyAfterOfferViewModel : IViewModelWithVisibility
    {
    }

    // The purchase window: one panel shown at a time.
    public interface IPackStateViewModel
    {
        void SwitchTo(IViewModelWithVisibility viewModel);
        event Action CloseClicked;
    }

    // The price layout of the offer panel, by how many offers it shows.
    public enum OfferPricesViewType
    {
        TwoPrices,
        ThreePrices,
        FourPrices
    }
}
