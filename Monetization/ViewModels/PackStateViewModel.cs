/*
 * Hosts the content panels of the purchase window and shows one at a time. SwitchTo hides every
 * panel it holds and then makes the requested one visible, and the close command hides them all
 * before raising CloseClicked. The panels are assigned through properties after construction, and
 * any left null are skipped when hiding. The title and offer design are read from their providers
 * on each access rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravoto.CustomControls.Commands;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.ViewModels
{
    public class PackStateViewModel : ViewModelBase, IPackStateViewModel
    {
        #region Variables

        private readonly IPackFormsTextProvider _textProvider;
        private readonly IOfferDesignProvider _offerDesignProvider;

        private DelegateCommand _closeCommand;
        private bool _isEnabled = true;
        private bool _isCloseButtonVisible = true;

        #endregion

        public PackStateViewModel(IPackFormsTextProvider textProvider, IOfferDesignProvider offerDesignProvider)
        {
            _textProvider = textProvider;
            _offerDesignProvider = offerDesignProvider;
        }

        #region Properties

        /// <summary>
        /// Read on every access, so raising Title after a switch makes the view fetch the current
        /// header text.
        /// </summary>
        public string Title => _textProvider.PurchaseHeader;

        public Model.OfferDesign OfferDesign => _offerDesignProvider.GetOfferDesign();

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

        #endregion

        #region Commands

        public System.Windows.Input.ICommand CloseCommand
        {
            // Created on the first read and then cached, so every binding gets the same command
            // instance.
            get { return _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand)); }
        }

        #endregion

        #region Events

        public event Action CloseClicked;

        #endregion

        #region Private

        /// <summary>
        /// Builds a new array on each read from the current property values, so it reflects panels
        /// assigned later and may contain nulls.
        /// </summary>
        private IEnumerable<IViewModelWithVisibility> ContentViewModels
        {
            get
            {
                return new IViewModelWithVisibility[]
                {
                    OfferViewModel,
                    DiscountOfferViewModel,
                    EnterKeyViewModel,
                    WaitingKeyViewModel,
                    SurveyAfterOfferViewModel
                };
            }
        }

        #endregion

        #region IPackStateViewModel

        /// <summary>
        /// The target must be one of the held panels. It is shown after all the others are hidden,
        /// so exactly one panel stays visible. When the offer panel is an OfferViewModel, showing
        /// it resets its selection to the Message offer.
        /// </summary>
        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            if (!ContentViewModels.Contains(viewModel))
                throw new ArgumentException("This view model does not contain view model to switch");
            HideViewModels(ContentViewModels);
            viewModel.IsVisible = true;
            // IsAnimalVisible has no setter, so its change is announced here after the discount
            // panel may have been shown or hidden.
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

        #endregion
        
        #region Private

        private void ExecuteCloseCommand()
        {
            // Panels are hidden before the event fires. For an OfferViewModel this also clears its
            // busy flag.
            HideViewModels(ContentViewModels);
            CloseClicked?.Invoke();
        }

        private void HideViewModels(IEnumerable<IViewModelWithVisibility> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                if (viewModel == null)
                    continue;
                viewModel.IsVisible = false;
            }
        }

        #endregion
    }
}
