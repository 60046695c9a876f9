/*
 * Loads, once per process, the default nutrition labels from an embedded XML resource, choosing
 * the German or English file by UI culture. Each nutritionlabel element anywhere in the document
 * supplies id, name, visible and dailymaximum children, which become one NutritionLabel in
 * document order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Threading;
using System.IO;
using System.Reflection;

using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Models
{
    public class DefaultNutritionLabelsRepository
    {
        //singleton pattern
        public static readonly DefaultNutritionLabelsRepository Instance = new DefaultNutritionLabelsRepository();
        private DefaultNutritionLabelsRepository()
        {
            this.RegisterDefaultNutritionLabels();
        }

        #region methods

        void RegisterDefaultNutritionLabels()
        {
            string resourceName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de" ?
               "landavex.CookDiary.Resources.DefaultNutritionLabels.xml" : "landavex.CookDiary.Resources.DefaultNutritionLabels_en.xml";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            XDocument loaded = XDocument.Load(stream);

            DefaultNutritionLabels = new List<NutritionLabel>();

            foreach (var el in loaded.Descendants("nutritionlabel"))
            {
                NutritionLabel nutritionLabel = new NutritionLabel(el.Element("id").Value, el.Element("name").Value);
                // ToBoolean accepts "True" or "False" in any letter case, and ToInt32 needs
                // integer text. Other text, or a missing child element, throws. Nothing here
                // catches that, so it escapes from the singleton's creation.
                nutritionLabel.Visible = Convert.ToBoolean(el.Element("visible").Value);
                nutritionLabel.DailyMaximum = Convert.ToInt32(el.Element("dailymaximum").Value);
                DefaultNutritionLabels.Add(nutritionLabel);
            }
        }
        #endregion

        public List<NutritionLabel> DefaultNutritionLabels { get; private set; }
    }
}
