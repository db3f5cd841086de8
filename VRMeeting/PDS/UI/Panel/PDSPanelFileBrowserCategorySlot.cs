/*
 * Runs the category area of a file browser panel. It shows the file list slot and tab buttons that
 * match a chosen category string, and fills the localized category labels. A controller passes
 * itself in through SetFileBrowserRef so that HideFilePreview can forward to it. Labels are filled
 * on Start and again whenever a language setting change arrives over the EventBus, a subscription
 * that exists only while the component is enabled.
 */
using CommonComponent;
using UnityEngine;
using TMPro;
using SmartLocalization;
using VRMeeting.Events.PDS;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelFileBrowserCategorySlot : MonoBehaviour
    {
        /// <summary>
        /// Normal-state tabs. The one whose Category matches the current category is hidden, and
        /// its entry in activatedTabBtns is shown in its place.
        /// </summary>
        [SerializeField] private PDSFileCategoryTabBtn[] tabBtns;
        /// <summary>
        /// Highlighted tabs. Only those whose Category equals the current category are made
        /// visible.
        /// </summary>
        [SerializeField] private PDSFileCategoryTabBtn[] activatedTabBtns;
        /// <summary>
        /// Each slot is matched against a category by its Category string using ==, which is
        /// case-sensitive.
        /// </summary>
        [SerializeField] private PDSPanelFileBrowserFileListSlot[] filelistSlots;
        /// <summary>
        /// Used by ShowDefaultCategory and SetDefaultTabBtns. If it is left empty, both calls only
        /// log an error and change nothing.
        /// </summary>
        [SerializeField] private string defaultCategory;
        
        [SerializeField] private TextMeshProUGUI categoryTitleText;
        
        /// <summary>
        /// Each label is an array so the same text can appear in several places. Every non-null
        /// entry receives the same string.
        /// </summary>
        [SerializeField] private TextMeshProUGUI[] categoryDocumentsTexts;
        [SerializeField] private TextMeshProUGUI[] categoryMovieTexts;
        [SerializeField] private TextMeshProUGUI[] categoryModelsTexts;
        [SerializeField] private TextMeshProUGUI[] categoryImageTexts;
        [SerializeField] private TextMeshProUGUI[] categorySnapshotsTexts;
        [SerializeField] private TextMeshProUGUI[] categoryAnnotationTexts;

        /// <summary>
        /// Null until SetFileBrowserRef runs, so it must be set before HideFilePreview is called.
        /// </summary>
        private PDSPanelFileBrowserController fileBrowserRef;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means a disabled slot receives no
            // settings callbacks.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
        }


        private void Start()
        {
            SetupL10NTexts();
        }

        public void SetFileBrowserRef(PDSPanelFileBrowserController inFileBrowser)
        {
            fileBrowserRef = inFileBrowser;
        }

        /// <summary>
        /// Activates only the slots whose Category equals inCategory and deactivates the rest,
        /// skipping null entries. If nothing matches, every slot ends up hidden. Null or empty
        /// input leaves visibility unchanged.
        /// </summary>
        public void ShowFileListOfCategory(string inCategory)
        {
            if (string.IsNullOrEmpty(inCategory))
            {
                Debug.LogError($"[PDSPanelFileBrowserCategorySlot][ShowFileListOfCategory] inCategory is null or empty");
                return;
            }
            
            Debug.Log($"[PDSPanelFileBrowserCategorySlot][ShowFileListOfCategory] inCategory : {inCategory}");
            
            if (filelistSlots != null)
            {
                for (int i = 0; i < filelistSlots.Length; i++)
                {
                    if (null != filelistSlots[i])
                    {
                        filelistSlots[i].gameObject.SetActive(filelistSlots[i].Category == inCategory);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the two tab sets. For example, with tabs A, B and C and inCategory B, normal tabs
        /// A and C are shown and B is hidden, while activated tab B is shown and A and C are
        /// hidden.
        /// </summary>
        public void ShowTabBtnsOfCategory(string inCategory)
        {
            if (string.IsNullOrEmpty(inCategory))
            {
                Debug.LogError($"[PDSPanelFileBrowserCategorySlot][ShowTabBtnsOfCategory] inCategory is null or empty");
                return;
            }
            
            Debug.Log($"[PDSPanelFileBrowserCategorySlot][ShowTabBtnsOfCategory] inCategory : {inCategory}");
            
            if (tabBtns != null)
            {
                for (int i = 0; i < tabBtns.Length; i++)
                {
                    if (null != tabBtns[i])
                    {
                        if (tabBtns[i].Category == inCategory)
                        {
                            tabBtns[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            tabBtns[i].gameObject.SetActive(true);
                        }
                    }
                }
            }
            
            if (activatedTabBtns != null)
            {
                for (int i = 0; i < activatedTabBtns.Length; i++)
                {
                    if (null != activatedTabBtns[i])
                    {
                        if (activatedTabBtns[i].Category == inCategory)
                        {
                            activatedTabBtns[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            activatedTabBtns[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public void ShowDefaultCategory()
        {
            Debug.Log($"[PDSPanelFileBrowserCategorySlot][ShowDefaultCategory]");
            ShowFileListOfCategory(defaultCategory);
        }

        public void SetDefaultTabBtns()
        {
            Debug.Log($"[PDSPanelFileBrowserCategorySlot][SetDefaultTabBtns]");
            ShowTabBtnsOfCategory(defaultCategory);
        }

        public void HideFilePreview()
        {
            Debug.Log($"[PDSPanelFileBrowserCategorySlot][HideFilePreview]");
            fileBrowserRef.HideAndClearPreview();
        }

        /* EventBus */
        void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
        {
            if (inEvent != null)
            {
                // Only language changes relabel the texts; other setting changes are ignored.
                if (inEvent.settingItemId == SettingsItemId.Language)
                {
                    SetupL10NTexts();
                }
            }
        }

        private void SetupL10NTexts()
        {
            if (null != categoryTitleText)
            {
                // Disabling the text, assigning it, forcing a mesh rebuild and re-enabling it
                // makes the new string's geometry regenerate at once. Unlike the category labels,
                // the title has no fallback when the lookup returns nothing.
                categoryTitleText.enabled = false;
                categoryTitleText.text = LanguageManager.Instance.GetTextValue("STRING_FileBrowser_Category_Title");
                categoryTitleText.ForceMeshUpdate(true, false);
                categoryTitleText.enabled = true;
            }

            SetCategoryTexts(categoryDocumentsTexts, "STRING_FileBrowser_Category_MyDocuments");
            SetCategoryTexts(categoryMovieTexts, "STRING_FileBrowser_Category_Videos");
            SetCategoryTexts(categoryModelsTexts, "STRING_FileBrowser_Category_3DModels");
            SetCategoryTexts(categoryImageTexts, "STRING_FileBrowser_Category_Images");
            SetCategoryTexts(categorySnapshotsTexts, "STRING_FileBrowser_Category_Screenshots");
            SetCategoryTexts(categoryAnnotationTexts, "STRING_FileBrowser_Category_Notes");
        }

        /// <summary>
        /// Each label gets its own lookup of the same key, then the same disable, assign, rebuild
        /// and enable sequence used for the title.
        /// </summary>
        private void SetCategoryTexts(TextMeshProUGUI[] inTexts, string inL10nKey)
        {
            if (null != inTexts)
            {
                for (int id = 0; id < inTexts.Length; id++)
                {
                    if (null != inTexts[id])
                    {
                        inTexts[id].enabled = false;
                        string textValue = LanguageManager.Instance.GetTextValue(inL10nKey);
                        // When no translation comes back, the raw key is shown so the label is
                        // never left blank. For example, a missing Images entry would display
                        // STRING_FileBrowser_Category_Images.
                        if (string.IsNullOrEmpty(textValue))
                        {
                            textValue = inL10nKey;
                        }
                        inTexts[id].text = textValue;
                        inTexts[id].ForceMeshUpdate(true, false);
                        inTexts[id].enabled = true;
                    }
                }
            }
        } 
    }
}
