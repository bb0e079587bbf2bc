/*
 * Names the events that callers pass to IAnalyticsCollector.Send; the mapping dictionaries given
 * to collectors are keyed by these values to build the hit for each event.
 */
namespace GAnalytics.Common
{
    public enum ApplicationEvents
    {
        ConverterCommon_SaveCustomPresets,
        FVC_SuperSalePackShowBanner,
        FVC_InputVideo,
        FVC_InputUrlVideo,
        FVC_OutputVideoFormat,
        FVC_AddVideo,
        FVC_AddDvd,
        FVC_ShowDvdAd,
        FVC_ClickedGoldDvdAd,
        FVC_EditorClicked,
        FVC_EditorClickedFromMenu,
        FVC_VideoEditorCut,
        FVC_VideoEditorRotate,
        FVC_VideoEditorCutAndRotate,
        FVC_VideoEditorOnlyCut,
        FVC_VideoEditorOnlyRotate,
        FVC_VideoEditorStartCut,
        FVC_VideoEditorEndCut,
        ConverterCommon_ClickedCustomPreset,
        FVC_BannedKeyEntered,
        FVC_GetFreeKeyButtonPressedOnKeyBan,

        /// <summary>
        /// Values are numbered from zero in declaration order, so inserting a member changes the
        /// number of every later member.
        /// </summary>
        FAC_Open,
        FAC_CrossShow,
        FAC_CrossClick,
        FAC_InfinitePackShowBarrier,
        FAC_InfinitePackShowOffer,
        FAC_InfinitePackPayClicked
    }
}
