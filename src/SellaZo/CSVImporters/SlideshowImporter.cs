/*
 * Reads the dialog sheet row by row, creating a Slideshow the first time each SlideshowId appears
 * and a Slide for every row marked for import. Character, animation and background names are
 * turned into ids through the maps and list passed in from earlier imports. An unknown name aborts
 * the import with an exception naming the slide. Slideshow codes are collected in
 * ImportedSlideshow for the task import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Reads the dialog sheet, one row per slide. The first row of each SlideshowId also creates
    /// that Slideshow with the row's Code, and ImportedSlideshow maps the code to the id. The
    /// sheet names characters, animations and backgrounds; they become ids through the earlier
    /// imports. A blank cell gives 0, an unknown name throws.
    /// </summary>
    public class SlideshowImporter : CsvImporter
    {
        private IDictionary<string, int> ImportedCharacters;
        private IDictionary<string, int> ImportedAnimationIds;
        private List<SlideBG> SlideBGList;

        public IDictionary<string, int> ImportedSlideshow;

        public SlideshowImporter(string csvFilename, IDictionary<string, int> importedCharacters, IDictionary<string, int> importedAnimationIds, List<SlideBG> slideBGList) : base(csvFilename)
        {
            ImportedCharacters = importedCharacters;
            ImportedAnimationIds = importedAnimationIds;
            SlideBGList = slideBGList;
            ImportedSlideshow = new Dictionary<string, int>();
        }

        public override void Import()
        {
            // Tracks ids already created in this run, so rows of one slideshow need not be
            // adjacent; the Code on any later row with the same id is ignored.
            var slideshowIds = new HashSet<int>();
            IEnumerable<SlideRecord> records = csvContext.Read<SlideRecord>(CsvFilePath, this.csvFileDescription);
            foreach (SlideRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                int slideshowId = ParseInt(record.SlideshowId);
                if (!slideshowIds.Contains(slideshowId))
                {
                    var slideshow = new Slideshow { SlideshowId = slideshowId, Code = record.Code };
                    slideshow.Create();
                    slideshowIds.Add(slideshowId);
                    // A second slideshow with a Code already used makes Dictionary.Add throw; a
                    // slideshow with a null Code is created but not mapped.
                    if (record.Code != null)
                        ImportedSlideshow.Add(record.Code, slideshowId);
                }

                int slideId = ParseInt(record.SlideId);
                // A null SlideTypeString becomes "normal". TargetCharacter, FaceAnimation and
                // BodyAnimation go through Lookup, so a null name stores 0.
                Slide slide = new Slide()
                {
                    SlideId = slideId,
                    SlideshowId = slideshowId,
                    Order = ParseInt(record.Order),
                    SubOrder = ParseInt(record.SubOrder),
                    SlideTypeString = record.SlideTypeString != null ? record.SlideTypeString : "normal",
                    Target = record.Target,
                    TargetCharacterId = Lookup(ImportedCharacters, record.TargetCharacter, "character", slideId),
                    Content = record.Content,
                    Position = record.Position,
                    FaceAnimationAssetId = Lookup(ImportedAnimationIds, record.FaceAnimation, "animation", slideId),
                    BodyAnimationAssetId = Lookup(ImportedAnimationIds, record.BodyAnimation, "animation", slideId),
                    NextSubOrder = ParseInt(record.NextSubOrder)
                };

                // With no background name, SlideBGId is left as the new Slide holds it.
                if (record.SlideBG != null)
                {
                    // A linear search by display name, where the first match wins.
                    SlideBG slideBG = SlideBGList.FirstOrDefault(x => x.DisplayName == record.SlideBG);
                    if (slideBG == null)
                        throw new Exception("SlideId: " + slideId + " - dialog background does not exist: " + record.SlideBG);
                    slide.SlideBGId = slideBG.SlideBGId;
                }

                slide.Create();
            }
        }

        /// <summary>
        /// A null name yields 0; otherwise the name must be a key. The exception text uses what
        /// ("character" or "animation") to say which map failed.
        /// </summary>
        private int Lookup(IDictionary<string, int> ids, string name, string what, int slideId)
        {
            if (name == null)
                return 0;
            if (!ids.ContainsKey(name))
                throw new Exception("SlideId: " + slideId + " - " + what + " does not exist: " + name);
            return ids[name];
        }
    }
}
