/*
 * In debug builds, Awake pushes the inspector's mode, delay and tag lists into the static
 * EvdaFenDebugTrace. Update then reads EvdaFenDebugTrace.config from secure document storage as
 * key=value lines. Because Awake runs first, a readable file takes precedence for Mode,
 * IncludeTags and ExcludeTags, while Delay and TagsHistory can be set only from the inspector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.IO;
using UnityEngine;

namespace EvdaFen
{
    /// <summary>
    /// Applies inspector trace settings to EvdaFenDebugTrace, then lets a config file override
    /// them on the first Update, after which the component destroys itself (in edit mode, where
    /// it cannot, it only stops reading the file).
    /// </summary>
    [ExecuteInEditMode]
    public class EvdaFenDebugTraceDebugger : MonoBehaviour
    {
        public EvdaFenDebugTraceModes Mode;
        public bool Delay;
        public List<string> IncludeTags = new List<string>();
        public List<string> ExcludeTags = new List<string>();
        public List<string> TagsHistory = new List<string>();
        private bool _fileRead;

        private void Awake()
        {
            if (Debug.isDebugBuild)
                UpdateSettings();
        }

        private void UpdateSettings()
        {
            if (EvdaFenDebugTrace.Mode != Mode)
                EvdaFenDebugTrace.Mode = Mode;
            if (EvdaFenDebugTrace.Delay != Delay)
                EvdaFenDebugTrace.Delay = Delay;
            // The lists are assigned by reference, so the Clear and AddRange calls in ReadFromFile
            // later change the component's own inspector lists.
            if (EvdaFenDebugTrace.IncludeTags != IncludeTags)
                EvdaFenDebugTrace.IncludeTags = IncludeTags;
            if (EvdaFenDebugTrace.ExcludeTags != ExcludeTags)
                EvdaFenDebugTrace.ExcludeTags = ExcludeTags;
            if (EvdaFenDebugTrace.TagsHistory != TagsHistory)
                EvdaFenDebugTrace.TagsHistory = TagsHistory;
        }

        private void ReadFromFile()
        {
            var filePath = StoragePath.Instance.GetSecureDocumentPath("EvdaFenDebugTrace.config");
            try
            {
                var lines = System.IO.File.ReadAllLines(filePath);
                // Each line is split on '=' into a key and a value, and keys are compared
                // case-insensitively, so IncludeTags=Net,UI sets IncludeTags to Net and UI. A line
                // without '=', or a key given twice, throws here and the whole file is ignored;
                // text after a second '=' is dropped.
                var settings = lines.Select(l => l.Split('=')).ToDictionary(a => a[0], a => a[1], StringComparer.OrdinalIgnoreCase);
                string value;
                if (settings.TryGetValue("Mode", out value))
                {
                    try
                    {
                        // An unknown Mode leaves the current mode in place, and the tag settings
                        // below still apply.
                        EvdaFenDebugTrace.Mode = (EvdaFenDebugTraceModes)Enum.Parse(typeof(EvdaFenDebugTraceModes), value, ignoreCase: true);
                    }
                        // ReSharper disable once EmptyGeneralCatchClause
                    catch (Exception)
                    {
                        // fallback as default value
                    }
                }
                if (settings.TryGetValue("IncludeTags", out value))
                {
                    EvdaFenDebugTrace.IncludeTags.Clear();
                    EvdaFenDebugTrace.IncludeTags.AddRange(value.Split(','));
                }
                if (settings.TryGetValue("ExcludeTags", out value))
                {
                    EvdaFenDebugTrace.ExcludeTags.Clear();
                    EvdaFenDebugTrace.ExcludeTags.AddRange(value.Split(','));
                }
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Unlike Awake, this is not limited to debug builds, so the file is read in every build.
        /// </summary>
        public void Update()
        {
            if (_fileRead)
                return;
            ReadFromFile();
            if (Application.isPlaying)
                Destroy(this);
            else
                _fileRead = true;
        }
    }
}
