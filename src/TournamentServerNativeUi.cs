/*
 * Adds a tournament-server picker to the game's main-menu settings screen by cloning native UI
 * objects and stripping the game's own behaviours from the copies. Update runs every frame: on
 * reaching the main menu it builds a button and a hidden panel at most once, and on leaving it
 * destroys the clones and nulls every reference so the next visit rebuilds them. The panel steps
 * through the store's server list by a selected index, opens an inline editor to add or change
 * entries that are not built in, and saves the chosen URL into the config. That URL is compared
 * with the redirector's current URL, and a difference shows restart controls. An update notice
 * from the update service is applied once per build, marking the button and revealing an update
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Logging;
using Abrakam.Common.UI.SettingsMenu;
using Abrakam.GameCore.Navigation;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RoguebookTournamentRedirect
{
    internal sealed partial class TournamentServerNativeUi
    {
        private readonly ManualLogSource _log;
        private readonly TournamentUrlConfig _config;
        private readonly TournamentUrlRedirector _redirector;
        private readonly TournamentServerStore _store;
        private readonly TournamentUpdateService _updateService;
        /// <summary>
        /// Clone of the credits button; being non-null means the UI is built, and ApplyUpdateNotice
        /// waits for it.
        /// </summary>
        private GameObject _buttonClone;
        private GameObject _panelClone;
        /// <summary>
        /// The native settings panel, taken as the close button's parent; hidden while the
        /// tournament panel is open and shown again by ClosePanel.
        /// </summary>
        private GameObject _settingsPanel;
        private GameObject _contentRoot;
        private TMP_Text _titleLabel;
        private TMP_Text _activeLabel;
        private TMP_Text _selectedLabel;
        private Image _titleDivider;
        private Image _updateDivider;
        private TMP_Text _statusLabel;
        private Button _previousButton;
        private Button _nextButton;
        private Button _applyButton;
        private Button _addButton;
        private Button _editButton;
        private Button _removeButton;
        private Button _updateButton;
        private TMP_Text _updateLabel;
        private Button _closeGameButton;
        private Button _laterButton;
        private GameObject _editorRoot;
        private TMP_InputField _nameInput;
        private TMP_InputField _urlInput;
        private Button _saveEditorButton;
        /// <summary>
        /// Null while the editor is adding a new server; otherwise the store entry being changed.
        /// </summary>
        private TournamentServerEntry _editingEntry;
        /// <summary>
        /// Index into _store.Servers that can go stale after store changes, so every reader
        /// bounds-checks it or RefreshServerControls resets it to 0.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Set before TryCreate, so a failed build is not retried every frame; cleared on leaving
        /// the main menu, which allows one new attempt per visit.
        /// </summary>
        private bool _attempted;
        /// <summary>
        /// Keeps the update notice to one application per build; DestroyClones resets it so a
        /// rebuilt button gets the marker again.
        /// </summary>
        private bool _updateNoticeApplied;

        public TournamentServerNativeUi(ManualLogSource log, TournamentUrlConfig config,
            TournamentUrlRedirector redirector, TournamentServerStore store,
            TournamentUpdateService updateService)
        {
            _log = log;
            _config = config;
            _redirector = redirector;
            _store = store;
            _updateService = updateService;
        }

        public void Update()
        {
            // Outside the main menu, teardown happens only once after an attempt; later frames
            // return at once.
            if (!MainMenuDetector.IsInMainMenu)
            {
                if (!_attempted) return;
                _attempted = false;
                DestroyClones();
                return;
            }

            // Tab toggles focus between the two fields: a focused name field moves to the URL
            // field, and any other state, including the URL field focused, moves to the name
            // field.
            if (_editorRoot != null && _editorRoot.activeInHierarchy && Input.GetKeyDown(KeyCode.Tab))
            {
                TMP_InputField target = _nameInput != null && _nameInput.isFocused ? _urlInput : _nameInput;
                if (target != null) { target.Select(); target.ActivateInputField(); }
            }

            // If the native settings panel becomes active while ours is open, ours is hidden
            // without reactivating the settings panel, so the two are never shown together.
            if (_panelClone != null && _panelClone.activeSelf && _settingsPanel != null && _settingsPanel.activeSelf)
                HideTournamentPanel(restoreSettingsPanel: false);
            // Called each frame; it returns early until the update check has finished and found an
            // update.
            ApplyUpdateNotice();

            // _attempted stays true even when TryCreate bails out on a missing template, so the
            // main menu is not searched again until it is left and re-entered.
            if (_buttonClone != null || _attempted) return;
            _attempted = true;
            TryCreate();
        }

        private void TryCreate()
        {
            // Passing true includes inactive objects, so the layout is found even while the
            // settings screen is closed.
            SettingsLayout layout = UnityEngine.Object.FindObjectOfType<SettingsLayout>(true);
            if (layout == null) { _log.LogWarning("Native tournament UI: SettingsLayout not found."); return; }
            InteractableItem credits = GetField<InteractableItem>(layout, "_creditsButton");
            InteractableItem close = GetField<InteractableItem>(layout, "_closeButton");
            if (credits == null || close == null) { _log.LogWarning("Native tournament UI: native button templates not found."); return; }

            // Cloned as a sibling of the credits button so it shares its parent's layout and
            // styling, then moved 91 units up from the credits position.
            _buttonClone = CloneVisual(credits.gameObject, credits.transform.parent);
            _buttonClone.name = "TournamentServerNativeButton";
            SetText(_buttonClone, "TOURNAMENT SERVERS");
            RectTransform r = _buttonClone.GetComponent<RectTransform>();
            if (r != null) r.anchoredPosition += new Vector2(0f, 91f);
            WireButton(_buttonClone, OpenPanel);
            _buttonClone.SetActive(true);

            // The close button's parent serves as both the panel to hide and the template for the
            // backdrop, which is parented to the layout.
            Transform sourcePanel = close.transform.parent;
            _settingsPanel = sourcePanel.gameObject;
            _panelClone = ClonePanelVisual(sourcePanel.gameObject, layout.transform, close.transform);
            _panelClone.name = "TournamentServerNativePanel";
            // Controls are built while the panel still exists in its new hierarchy; the panel is
            // then hidden until OpenPanel.
            BuildServerControls(credits.gameObject);
            _panelClone.SetActive(false);
            _log.LogInfo("Native tournament UI: tournament button and functional server panel created.");
        }

        /// <summary>
        /// Clones under the given parent, leaves the copy inactive, and removes the game's own
        /// behaviours so the copy does not carry the original's logic once the caller activates it.
        /// </summary>
        private GameObject CloneVisual(GameObject source, Transform parent)
        {
            GameObject clone = UnityEngine.Object.Instantiate(source, parent);
            clone.SetActive(false);
            RemoveAbrakamBehaviours(clone);
            return clone;
        }

        private GameObject ClonePanelVisual(GameObject sourcePanel, Transform parent, Transform sourceClose)
        {
            // The source is deactivated only for the Instantiate call, so the copy is created
            // inactive and its components do not wake up; finally restores the source's state even
            // if Instantiate throws.
            bool wasActive = sourcePanel.activeSelf;
            sourcePanel.SetActive(false);
            GameObject clone;
            try { clone = UnityEngine.Object.Instantiate(sourcePanel, parent); }
            finally { sourcePanel.SetActive(wasActive); }
            clone.SetActive(false);
            clone.name = "TournamentServerPanelVisual";

            // Locates the matching close button in the copy by path; for a close button at
            // Footer/Close under the panel the path is "Footer/Close", and an empty path means the
            // panel itself.
            string closePath = RelativePath(sourcePanel.transform, sourceClose);
            Transform cloneClose = string.IsNullOrEmpty(closePath) ? clone.transform : clone.transform.Find(closePath);
            RemoveAbrakamBehaviours(clone);
            // Children are gathered into a list first, because destroying while indexing through
            // childCount would shift the remaining indexes; every direct child other than the
            // close button is removed, leaving the panel's own graphics as the backdrop.
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < clone.transform.childCount; i++) children.Add(clone.transform.GetChild(i).gameObject);
            foreach (GameObject child in children)
                if (cloneClose == null || child.transform != cloneClose) UnityEngine.Object.DestroyImmediate(child);

            if (cloneClose != null)
            {
                // Drops the shortcut hint image from the copied close button; the button is then
                // rewired to close the tournament panel.
                Transform image = cloneClose.Find("GameMenuShortcutImage");
                if (image != null) UnityEngine.Object.DestroyImmediate(image.gameObject);
                WireButton(cloneClose.gameObject, ClosePanel);
            }

            return clone;
        }

        private void BuildServerControls(GameObject buttonTemplate)
        {
            // All controls share a 1450 by 620 content box centred in the panel; every position
            // below is an offset from that centre.
            _contentRoot = new GameObject("TournamentServerContent", typeof(RectTransform));
            RectTransform root = (RectTransform)_contentRoot.transform;
            root.SetParent(_panelClone.transform, false);
            root.anchorMin = root.anchorMax = new Vector2(0.5f, 0.5f);
            root.pivot = new Vector2(0.5f, 0.5f);
            root.sizeDelta = new Vector2(1450f, 620f);

            _titleLabel = CreateLabel(root, "TitleLabel", new Vector2(-475f, 335f), new Vector2(500f, 42f), 26f);
            _titleLabel.alignment = TextAlignmentOptions.MidlineLeft;
            _titleLabel.enableWordWrapping = false;
            _titleLabel.text = "TOURNAMENT SERVER CONFIGURATION";
            _titleDivider = CreateDivider(root, "TitleDivider", new Vector2(0f, 292f), 1530f);
            _activeLabel = CreateLabel(root, "ActiveLabel", new Vector2(-320f, 210f), new Vector2(810f, 48f), 24f);
            _activeLabel.alignment = TextAlignmentOptions.MidlineLeft;
            _activeLabel.enableWordWrapping = false;
            _activeLabel.overflowMode = TextOverflowModes.Ellipsis;
            _selectedLabel = CreateLabel(root, "SelectedLabel", new Vector2(-105f, 95f), new Vector2(750f, 52f), 25f);
            _selectedLabel.alignment = TextAlignmentOptions.MidlineLeft;
            _selectedLabel.enableWordWrapping = false;
            _selectedLabel.overflowMode = TextOverflowModes.Ellipsis;
            _statusLabel = CreateLabel(root, "StatusLabel", new Vector2(0f, -125f), new Vector2(1120f, 62f), 23f);
            _updateDivider = CreateDivider(root, "UpdateDivider", new Vector2(0f, -245f), 1530f);
            _updateLabel = CreateLabel(root, "UpdateLabel", new Vector2(-355f, -285f), new Vector2(740f, 42f), 22f);
            _updateLabel.alignment = TextAlignmentOptions.MidlineLeft;
            _updateLabel.text = "Tournament Redirect: v1.1.1";

            // Every button is a clone of the credits button, so it keeps the native look while
            // getting its own size and callback.
            _previousButton = CreateNativeButton(buttonTemplate, root, "PreviousServer", "<",
                new Vector2(-665f, 95f), PreviousServer, new Vector2(120f, 64f));
            _nextButton = CreateNativeButton(buttonTemplate, root, "NextServer", ">",
                new Vector2(615f, 95f), NextServer, new Vector2(120f, 64f));
            _addButton = CreateNativeButton(buttonTemplate, root, "AddServer", "ADD",
                new Vector2(615f, 205f), AddServer, new Vector2(120f, 64f));
            _applyButton = CreateNativeButton(buttonTemplate, root, "ApplyServer", "APPLY",
                new Vector2(257f, 20f), ApplySelected, new Vector2(145f, 58f));
            _editButton = CreateNativeButton(buttonTemplate, root, "EditServer", "EDIT",
                new Vector2(402f, 20f), EditServer, new Vector2(125f, 58f));
            _removeButton = CreateNativeButton(buttonTemplate, root, "RemoveServer", "REMOVE",
                new Vector2(602.5f, 20f), RemoveSelected, new Vector2(145f, 58f));
            _updateButton = CreateNativeButton(buttonTemplate, root, "UpdatePlugin", "UPDATE",
                new Vector2(615f, -295f), OpenUpdate, new Vector2(120f, 64f));
            // The update button stays hidden until ApplyUpdateNotice finds an update.
            _updateButton.gameObject.SetActive(false);
            _closeGameButton = CreateNativeButton(buttonTemplate, root, "CloseGame", "CLOSE GAME",
                new Vector2(-145f, -165f), CloseGame, new Vector2(260f, 64f));
            _laterButton = CreateNativeButton(buttonTemplate, root, "Later", "LATER",
                new Vector2(145f, -165f), DismissRestartControls, new Vector2(230f, 64f));
            // Restart controls appear only after ApplySelected picks a URL that differs from the
            // current one.
            SetRestartControlsVisible(false);
            BuildEditor(buttonTemplate, root);
            // The selection is matched to the active server before the first refresh, so the panel
            // opens on the server in use.
            SelectCurrentServer();
            RefreshServerControls();
        }

        /// <summary>
        /// Centre anchors and pivot make position the offset of the label's centre from its
        /// parent's centre; it starts centred and wrapping, and callers override those settings
        /// where needed.
        /// </summary>
        private TMP_Text CreateLabel(Transform parent, string name, Vector2 position, Vector2 size, float fontSize)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            RectTransform r = (RectTransform)go.transform;
            r.SetParent(parent, false);
            r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
            r.pivot = new Vector2(0.5f, 0.5f);
            r.anchoredPosition = position;
            r.sizeDelta = size;
            TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
            text.fontSize = fontSize;
            text.alignment = TextAlignmentOptions.Center;
            text.enableWordWrapping = true;
            return text;
        }

        /// <summary>
        /// A 2-unit-tall translucent blue strip used as a horizontal rule.
        /// </summary>
        private Image CreateDivider(Transform parent, string name, Vector2 position, float width)
        {
            GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image));
            RectTransform r = (RectTransform)go.transform;
            r.SetParent(parent, false);
            r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
            r.pivot = new Vector2(0.5f, 0.5f);
            r.anchoredPosition = position;
            r.sizeDelta = new Vector2(width, 2f);
            Image image = go.GetComponent<Image>();
            image.color = new Color(0.28f, 0.58f, 0.72f, 0.72f);
            return image;
        }

        /// <summary>
        /// Anchors and pivot are reset to centre so position works as it does for labels, whatever
        /// the template's anchoring; the returned Button exists because WireButton adds one when
        /// missing.
        /// </summary>
        private Button CreateNativeButton(GameObject template, Transform parent, string name,
            string text, Vector2 position, UnityAction callback, Vector2 size)
        {
            GameObject clone = CloneVisual(template, parent);
            clone.name = name;
            RectTransform r = clone.GetComponent<RectTransform>();
            if (r != null)
            {
                r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
                r.pivot = new Vector2(0.5f, 0.5f);
                r.anchoredPosition = position;
                r.sizeDelta = size;
            }
            SetText(clone, text);
            WireButton(clone, callback);
            clone.SetActive(true);
            return clone.GetComponent<Button>();
        }

        private void PreviousServer()
        {
            int count = _store.Servers.Count;
            if (count == 0) return;
            // Adding count before the modulo keeps the result non-negative: index 0 of 3 servers
            // gives (0 - 1 + 3) % 3 = 2, wrapping to the last entry.
            _selectedIndex = (_selectedIndex - 1 + count) % count;
            _statusLabel.text = "";
            RefreshServerControls();
        }

        private void NextServer()
        {
            int count = _store.Servers.Count;
            if (count == 0) return;
            // Wraps forward: index 2 of 3 servers gives 3 % 3 = 0.
            _selectedIndex = (_selectedIndex + 1) % count;
            _statusLabel.text = "";
            RefreshServerControls();
        }

        private void AddServer()
        {
            OpenEditor(null);
        }

        private void EditServer()
        {
            // Guards a stale index; built-in entries are never opened in the editor, matching the
            // disabled EDIT button.
            if (_selectedIndex < 0 || _selectedIndex >= _store.Servers.Count) return;
            TournamentServerEntry entry = _store.Servers[_selectedIndex];
            if (entry.IsBuiltIn) return;
            OpenEditor(entry);
        }

        private void BuildEditor(GameObject buttonTemplate, Transform parent)
        {
            // The editor sits in the same content area as the main controls, which
            // SetMainControlsVisible hides while it is open.
            _editorRoot = new GameObject("ServerEditor", typeof(RectTransform));
            RectTransform root = (RectTransform)_editorRoot.transform;
            root.SetParent(parent, false);
            root.anchorMin = root.anchorMax = new Vector2(0.5f, 0.5f);
            root.sizeDelta = new Vector2(1050f, 360f);
            root.anchoredPosition = new Vector2(0f, -5f);
            TMP_Text title = CreateLabel(root, "EditorTitle", new Vector2(0f, 145f), new Vector2(900f, 45f), 28f);
            title.text = "SERVER EDITOR";
            _nameInput = CreateInput(root, "NameInput", "Server name", new Vector2(0f, 70f), new Vector2(760f, 58f));
            _urlInput = CreateInput(root, "UrlInput", "http://server:port", new Vector2(0f, 0f), new Vector2(760f, 58f));
            _saveEditorButton = CreateNativeButton(buttonTemplate, root, "SaveEditor", "SAVE",
                new Vector2(-150f, -95f), SaveEditor, new Vector2(240f, 64f));
            CreateNativeButton(buttonTemplate, root, "CancelEditor", "CANCEL",
                new Vector2(150f, -95f), CloseEditor, new Vector2(240f, 64f));
            _editorRoot.SetActive(false);
        }

        private TMP_InputField CreateInput(Transform parent, string name, string placeholder, Vector2 position, Vector2 size)
        {
            // The background Image is the input's target graphic, and the text and placeholder
            // children are 30 by 8 units smaller than the field so the text sits inside it; the
            // field itself serves as the text viewport.
            GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image));
            RectTransform r = (RectTransform)go.transform;
            r.SetParent(parent, false);
            r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
            r.sizeDelta = size;
            r.anchoredPosition = position;
            Image bg = go.GetComponent<Image>();
            bg.color = new Color(0.03f, 0.08f, 0.12f, 0.92f);
            TMP_InputField input = go.AddComponent<TMP_InputField>();
            input.targetGraphic = bg;
            TMP_Text text = CreateLabel(r, "Text", Vector2.zero, new Vector2(size.x - 30f, size.y - 8f), 25f);
            text.alignment = TextAlignmentOptions.MidlineLeft;
            TMP_Text hint = CreateLabel(r, "Placeholder", Vector2.zero, new Vector2(size.x - 30f, size.y - 8f), 25f);
            hint.alignment = TextAlignmentOptions.MidlineLeft;
            hint.text = placeholder;
            hint.color = new Color(1f, 1f, 1f, 0.45f);
            input.textComponent = text;
            input.placeholder = hint;
            input.textViewport = r;
            input.lineType = TMP_InputField.LineType.SingleLine;
            return input;
        }

        /// <summary>
        /// A null entry means add mode with empty fields; focus goes to the name field so typing
        /// can start at once.
        /// </summary>
        private void OpenEditor(TournamentServerEntry entry)
        {
            _editingEntry = entry;
            _nameInput.text = entry == null ? "" : entry.Name;
            _urlInput.text = entry == null ? "" : entry.Url;
            _statusLabel.text = "";
            SetMainControlsVisible(false);
            _editorRoot.SetActive(true);
            _nameInput.Select();
            _nameInput.ActivateInputField();
        }

        private void CloseEditor()
        {
            DeactivateEditorInputs();
            _editorRoot.SetActive(false);
            _editingEntry = null;
            SetMainControlsVisible(true);
            // refreshStatus is false so the status text is left as it is rather than cleared by
            // the refresh.
            RefreshServerControls(refreshStatus: false);
        }

        private void SaveEditor()
        {
            try
            {
                // Store validation may throw; the catch shows the message and leaves the editor
                // open with the typed text intact.
                if (_editingEntry == null)
                {
                    _store.Add(_nameInput.text, _urlInput.text);
                    // After adding, the selection moves to the last index in the list.
                    _selectedIndex = _store.Servers.Count - 1;
                    _statusLabel.text = "Server added.";
                }
                else
                {
                    _store.Edit(_editingEntry, _nameInput.text, _urlInput.text);
                    _statusLabel.text = "Server updated.";
                }
                DeactivateEditorInputs();
                _editorRoot.SetActive(false);
                _editingEntry = null;
                SetMainControlsVisible(true);
                RefreshServerControls(refreshStatus: false);
            }
            catch (Exception ex)
            {
                _statusLabel.text = ex.Message;
            }
        }

        /// <summary>
        /// Clears the event system's selection as well, so a focused field does not keep taking
        /// keystrokes after the editor or panel is hidden.
        /// </summary>
        private void DeactivateEditorInputs()
        {
            if (_nameInput != null) _nameInput.DeactivateInputField();
            if (_urlInput != null) _urlInput.DeactivateInputField();
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>
        /// Title, status, dividers and the update row are not toggled and stay visible under the
        /// editor; hiding also hides the restart controls, and showing does not bring them back.
        /// </summary>
        private void SetMainControlsVisible(bool visible)
        {
            _activeLabel.gameObject.SetActive(visible);
            _selectedLabel.gameObject.SetActive(visible);
            _previousButton.gameObject.SetActive(visible);
            _nextButton.gameObject.SetActive(visible);
            _applyButton.gameObject.SetActive(visible);
            _addButton.gameObject.SetActive(visible);
            _editButton.gameObject.SetActive(visible);
            _removeButton.gameObject.SetActive(visible);
            if (!visible) SetRestartControlsVisible(false);
        }

        private void RemoveSelected()
        {
            if (_selectedIndex < 0 || _selectedIndex >= _store.Servers.Count) return;
            TournamentServerEntry entry = _store.Servers[_selectedIndex];
            if (entry.IsBuiltIn) return;
            try
            {
                // The name is read before removal for the status message.
                string name = entry.Name;
                _store.Remove(entry);
                // Clamps to the new last index: removing index 4 of 5 entries leaves index 3; if
                // the list empties it becomes -1, which RefreshServerControls handles in its empty
                // branch.
                if (_selectedIndex >= _store.Servers.Count) _selectedIndex = _store.Servers.Count - 1;
                _statusLabel.text = "Removed " + name + ".";
                RefreshServerControls(refreshStatus: false);
            }
            catch (Exception ex)
            {
                _statusLabel.text = ex.Message;
            }
        }

        private void ApplySelected()
        {
            if (_selectedIndex < 0 || _selectedIndex >= _store.Servers.Count) return;
            TournamentServerEntry selected = _store.Servers[_selectedIndex];
            try
            {
                // The config is saved before the comparison, so even a choice matching the current
                // URL is persisted.
                string newUrl = TournamentUrlConfig.Normalize(selected.Url);
                _config.ServerUrl = newUrl;
                _config.Save();
                // Both sides are normalized and compared ignoring case, so URLs that differ only
                // in case or in what Normalize changes do not ask for a restart.
                bool restartRequired = !string.Equals(
                    TournamentUrlConfig.Normalize(_redirector.CurrentServerUrl),
                    newUrl, StringComparison.OrdinalIgnoreCase);

                _statusLabel.text = restartRequired
                    ? "Tournament server saved as " + selected.Name + ". Restart Roguebook to apply."
                    : "Tournament server is already " + selected.Name + ".";
                SetRestartControlsVisible(restartRequired);
            }
            catch (Exception ex)
            {
                // Errors from normalizing or saving appear in the status line, and the restart
                // controls are hidden.
                _statusLabel.text = ex.Message;
                SetRestartControlsVisible(false);
            }
            // Runs on success and failure alike, without clearing the message just set.
            RefreshServerControls(refreshStatus: false);
        }

        private void ApplyUpdateNotice()
        {
            // Waits until the update check has finished and found an update; the flag then stops
            // the notice from being applied again in this build.
            if (_updateNoticeApplied || _buttonClone == null || _updateService == null ||
                !_updateService.CheckComplete || !_updateService.UpdateAvailable) return;
            _updateNoticeApplied = true;
            TournamentUpdateInfo update = _updateService.Latest;
            if (_buttonClone != null) SetText(_buttonClone, "TOURNAMENT SERVERS *");
            if (_updateLabel != null)
                _updateLabel.text = "Tournament Redirect: v1.1.1 -> v" + update.pluginVersion;
            if (_updateButton != null) _updateButton.gameObject.SetActive(true);
        }

        private void OpenUpdate()
        {
            // Does nothing when there is no update info or the download URL is blank; otherwise
            // the URL is handed to the platform to open.
            TournamentUpdateInfo update = _updateService == null ? null : _updateService.Latest;
            if (update == null || string.IsNullOrWhiteSpace(update.downloadUrl)) return;
            Application.OpenURL(update.downloadUrl);
        }

        private void CloseGame()
        {
            Application.Quit();
        }

        private void DismissRestartControls()
        {
            SetRestartControlsVisible(false);
        }

        /// <summary>
        /// Null checks let this run when the buttons or label are absent; moving the status label
        /// replaces its initial -125 height, with -215 when the buttons show and -225 when they are
        /// hidden.
        /// </summary>
        private void SetRestartControlsVisible(bool visible)
        {
            if (_closeGameButton != null) _closeGameButton.gameObject.SetActive(visible);
            if (_laterButton != null) _laterButton.gameObject.SetActive(visible);
            if (_statusLabel != null)
                _statusLabel.rectTransform.anchoredPosition = new Vector2(0f, visible ? -215f : -225f);
        }

        private void SelectCurrentServer()
        {
            // Picks the first entry whose normalized URL matches the current one ignoring case,
            // and falls back to 0 for a custom URL or an empty list.
            string current = TournamentUrlConfig.Normalize(_redirector.CurrentServerUrl);
            for (int i = 0; i < _store.Servers.Count; i++)
            {
                if (string.Equals(TournamentUrlConfig.Normalize(_store.Servers[i].Url),
                    current, StringComparison.OrdinalIgnoreCase))
                {
                    _selectedIndex = i;
                    return;
                }
            }
            _selectedIndex = 0;
        }

        private void RefreshServerControls(bool refreshStatus = true)
        {
            // The active line shows the raw current URL, naming the matching store entry or
            // "Custom" when the store finds none.
            string current = _redirector.CurrentServerUrl;
            TournamentServerEntry active = _store.FindByUrl(current);
            _activeLabel.text = "ACTIVE: " + (active != null ? active.Name : "Custom") + " | " + current;
            // With no servers the method returns early, leaving the EDIT and REMOVE states and the
            // status text untouched.
            if (_store.Servers.Count == 0)
            {
                _selectedLabel.text = "NO SERVERS";
                _applyButton.interactable = false;
                return;
            }

            // Resets an out-of-range index, such as -1 after removing the last entry and adding
            // again, to the first entry.
            if (_selectedIndex < 0 || _selectedIndex >= _store.Servers.Count)
                _selectedIndex = 0;
            TournamentServerEntry selected = _store.Servers[_selectedIndex];
            _selectedLabel.text = selected.Name + ": " + selected.Url;
            _applyButton.interactable = true;
            bool editable = !selected.IsBuiltIn;
            if (_editButton != null) _editButton.interactable = editable;
            if (_removeButton != null) _removeButton.interactable = editable;
            if (refreshStatus && _statusLabel != null) _statusLabel.text = "";
        }

        /// <summary>
        /// Collects names from the child up to the root, then reverses them; if the child is not
        /// under root, the walk runs to the top of the scene and the path holds every ancestor.
        /// </summary>
        private static string RelativePath(Transform root, Transform child)
        {
            List<string> parts = new List<string>();
            for (Transform t = child; t != null && t != root; t = t.parent) parts.Add(t.name);
            parts.Reverse();
            return string.Join("/", parts.ToArray());
        }

        private static void RemoveAbrakamBehaviours(GameObject root)
        {
            // Includes inactive children; walks backwards and skips null entries, such as
            // components whose script cannot be loaded.
            MonoBehaviour[] behaviours = root.GetComponentsInChildren<MonoBehaviour>(true);
            for (int i = behaviours.Length - 1; i >= 0; i--)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (behaviour == null) continue;
                string ns = behaviour.GetType().Namespace;
                // Only components whose type namespace starts with this prefix are destroyed, so
                // Unity UI and TextMeshPro components stay on the copy.
                if (ns != null && ns.StartsWith("Abrakam", StringComparison.Ordinal))
                    UnityEngine.Object.DestroyImmediate(behaviour);
            }
        }

        private static void SetText(GameObject root, string value)
        {
            // Writes the same value to every TextMeshPro text under root, including inactive ones,
            // so a template with several labels shows one caption.
            foreach (TMP_Text text in root.GetComponentsInChildren<TMP_Text>(true))
                text.text = value;
        }

        private static void WireButton(GameObject root, UnityAction callback)
        {
            // Reuses a Button on the object or adds one; the first graphic found in the object or
            // its children becomes the target when none is set.
            Button button = root.GetComponent<Button>();
            if (button == null) button = root.AddComponent<Button>();
            button.enabled = true;
            button.interactable = true;
            if (button.targetGraphic == null)
                button.targetGraphic = root.GetComponentInChildren<Graphic>(true);
            // RemoveAllListeners drops only listeners added in code; persistent listeners
            // serialized on the template would still fire.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(callback);
        }

        private void OpenPanel()
        {
            if (_panelClone == null) return;
            // The native panel is hidden and the layout component disabled while the tournament
            // panel is open, then re-enabled by HideTournamentPanel.
            if (_settingsPanel != null) _settingsPanel.SetActive(false);
            SettingsLayout layout = UnityEngine.Object.FindObjectOfType<SettingsLayout>(true);
            if (layout != null) layout.enabled = false;
            // The selection is re-matched to the active server each time the panel opens, so
            // earlier browsing is not kept.
            SelectCurrentServer();
            RefreshServerControls();
            _panelClone.SetActive(true);
            _log.LogInfo("Native tournament UI: panel opened.");
        }

        private void ClosePanel()
        {
            HideTournamentPanel(restoreSettingsPanel: true);
            _log.LogInfo("Native tournament UI: panel closed.");
        }

        private void HideTournamentPanel(bool restoreSettingsPanel)
        {
            DeactivateEditorInputs();
            if (_panelClone != null) _panelClone.SetActive(false);
            SettingsLayout layout = UnityEngine.Object.FindObjectOfType<SettingsLayout>(true);
            // The settings panel comes back only when the user closes via our close button; when
            // Update hides the panel because the settings panel is already active, it stays as it
            // is.
            if (layout != null) layout.enabled = true;
            if (restoreSettingsPanel && _settingsPanel != null) _settingsPanel.SetActive(true);
        }

        private void DestroyClones()
        {
            DeactivateEditorInputs();
            // Destroy takes effect at the end of the frame, so references are nulled at once for
            // Update's checks; children go with their parents, and every child reference is
            // cleared too.
            if (_buttonClone != null) UnityEngine.Object.Destroy(_buttonClone);
            if (_panelClone != null) UnityEngine.Object.Destroy(_panelClone);
            _buttonClone = null; _panelClone = null; _settingsPanel = null;
            _contentRoot = null; _titleLabel = null; _activeLabel = null; _selectedLabel = null;
            _statusLabel = null; _titleDivider = null; _updateDivider = null;
            _previousButton = null; _nextButton = null; _applyButton = null;
            _addButton = null; _editButton = null; _removeButton = null; _closeGameButton = null; _laterButton = null;
            _updateLabel = null; _updateButton = null;
            _editorRoot = null; _nameInput = null; _urlInput = null; _saveEditorButton = null; _editingEntry = null;
            // _selectedIndex is kept; the next build resets it through SelectCurrentServer.
            _updateNoticeApplied = false;
        }
    }
}
