/*
 * Holds the dialog's five panel view models and shows one at a time: SwitchTo hides every assigned
 * panel and then shows the target, and the close command hides them all before raising
 * CloseClicked for the host. Title and OfferDesign are read from the providers on every get, and
 * the animal and title notifications are raised after each switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dravoto.CustomControls.Commands;
using DravotoCommon;
using Monetization.Model;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders.PackForms;


namespace Monetization.ViewModels
{
    public class PackStateViewModel : ViewModelBase, IPackStateViewModel
    {
        public PackStateViewModel(IPackFormsTextProvider textProvider, IOfferDesignProvider offerDesignProvider)
        {
            _textProvider = textProvider;
            _offerDesignProvider = offerDesignProvider;
        }
        public string Title => _textProvider.PurchaseHeader;

        public OfferDesign OfferDesign => _offerDesignProvider.GetOfferDesign();

        public IOfferViewModel OfferViewModel { get; set; }
        public ISurveyAfterOfferViewModel SurveyAfterOfferViewModel { get; set; }
        public IDiscountOfferViewModel DiscountOfferViewModel { get; set; }


        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public IWaitingKeyViewModel WaitingKeyViewModel { get; set; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Built on first read and reused afterwards.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));

        private IEnumerable<IViewModelWithVisibility> ContentViewModels
        {
            get
            {
                // A new array on each read; panels that haven't been assigned appear as null
                // entries.
                return new IViewModelWithVisibility[]{OfferViewModel, DiscountOfferViewModel, EnterKeyViewModel, WaitingKeyViewModel, SurveyAfterOfferViewModel};
            }
        }

        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            // The target must be one of the panels currently assigned to these properties.
            if (!ContentViewModels.Contains(viewModel))
                throw new ArgumentException("This view model does not contain view model to switch");
            // Hiding first leaves the target as the only visible panel, and an OfferViewModel
            // panel clears its busy flag when it is hidden.
            HideViewModels(ContentViewModels);
            viewModel.IsVisible = true;
            // IsAnimalVisible depends on the discount panel's IsVisible, which this class doesn't
            // observe, so it is raised by hand after every switch.
            OnPropertyChanged(nameof(IsAnimalVisible));
            OnPropertyChanged(nameof(Title));
        }

        public bool IsAnimalVisible
        {
            get { return DiscountOfferViewModel != null && DiscountOfferViewModel.IsVisible; }
        }

        public bool IsCloseButtonVisible
        {
            get { return _isCloseButtonVisible; }
            set
            {
                _isCloseButtonVisible = value;
                OnPropertyChanged(nameof(IsCloseButtonVisible));
            }
        }
        

        public event Action CloseClicked;

        private void ExecuteCloseCommand()
        {
            // Panels are hidden before the event, so subscribers see them all hidden.
            HideViewModels(ContentViewModels);
            CloseClicked?.Invoke();
        }

        private void HideViewModels(IEnumerable<IViewModelWithVisibility> viewModels)
        {
            foreach (var model in viewModels)
            {
                // Null entries are skipped, since some panels may never be assigned.
                if (model != null)
                {
                    model.IsVisible = false;
                }
            }
        }

        private DelegateCommand _closeCommand;
        private bool _isEnabled = true;
        private bool _isCloseButtonVisible = true;

        private readonly IPackFormsTextProvider _textProvider;
        private readonly IOfferDesignProvider _offerDesignProvider;
    }
}
