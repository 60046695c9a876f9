/*
 * Models nutrition entries for a cook diary. NutritionLabel is an entry with a name, a visible
 * flag and a daily maximum; NutritionData holds a numeric value tied to a label by Id.
 * NutritionData reads its Name and Visible from the label in CookDiary.NutritionLabels that has
 * the same Id, so it needs a CookDiary and cannot set either one itself. Both classes write
 * themselves to an XElement with Save and read back with Load, and each setter raises a
 * property-changed notification through the MVVM Light base class.
 */
using System;
using System.Xml.Linq;

namespace landavex.CookDiary.Models
{
    public class NutritionLabel : GalaSoft.MvvmLight.ViewModelBase
    {
        private string name;
        private bool visible;
        private int dailyMaximum;

        public NutritionLabel(CookDiary cookDiary)
        {
            // Only this constructor sets CookDiary; the other constructor leaves it null.
            this.CookDiary = cookDiary;
        }

        /// <summary>
        /// Leaves CookDiary null. That suits a plain label, but not NutritionData, whose Name and
        /// Visible getters read through CookDiary.
        /// </summary>
        public NutritionLabel(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public CookDiary CookDiary
        {
            get;
            private set;
        }

        public string Id
        {
            get;
            set;
        }

        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                RaisePropertyChanged("Name");
            }
        }

        public virtual bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                this.visible = value;
                RaisePropertyChanged("Visible");
            }
        }

        public int DailyMaximum
        {
            get
            {
                return this.dailyMaximum;
            }
            set
            {
                this.dailyMaximum = value;
                RaisePropertyChanged("DailyMaximum");
            }
        }

        /// <summary>
        /// Any exception while building the element returns null instead of throwing, so callers
        /// must check the result. XElement writes the bool as "true" or "false", which Load reads
        /// back with Convert.ToBoolean.
        /// </summary>
        public virtual XElement Save()
        {
            try
            {
                return new XElement("nutritionlabel",
                    new XElement("id", this.Id),
                    new XElement("name", this.Name),
                    new XElement("visible", this.Visible),
                    new XElement("dailymaximum", this.DailyMaximum));
            }
            catch (System.Exception exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Name is reset first. A missing id, name or visible element throws. Visible must be text
        /// Convert.ToBoolean accepts, such as "true" or "False". Without a dailymaximum element
        /// (files saved before it was kept) the daily maximum stays as it is.
        /// </summary>
        public virtual void Load(XElement element)
        {
            this.Name = string.Empty;

            if (element != null)
            {
                this.Id = element.Element("id").Value;
                this.Name = element.Element("name").Value;
                this.Visible = Convert.ToBoolean(element.Element("visible").Value);
                var dailyMaximumElement = element.Element("dailymaximum");
                if (dailyMaximumElement != null) this.DailyMaximum = Convert.ToInt32(dailyMaximumElement.Value);
            }
        }
    }

    public class NutritionData : NutritionLabel
    {
        private double value;

        public NutritionData(CookDiary cookDiary) : base(cookDiary)
        {
        }

        public NutritionData(CookDiary cookDiary, string id)
            : base(cookDiary)
        {
            this.Id = id;
        }

        public override string Name
        {
            get
            {
                // Linear search over the diary's labels. The first label whose Id matches wins,
                // and no match gives an empty string. CookDiary must be set.
                foreach (NutritionLabel label in CookDiary.NutritionLabels)
                {
                    if (label.Id == this.Id) return label.Name;
                }

                return String.Empty;
            }
            set
            {
                // The setter always throws. The NutritionData constructors pass a CookDiary to the
                // base, so they never assign Name, and the Load override does not call the base
                // Load, which would assign Name.
                throw new NotImplementedException("Der Name von NutritionData kann nicht geändert werden. Ändere stattdessen den Namen des dazugehörigen NutritionLabels.");
            }
        }

        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                RaisePropertyChanged("Value");
            }
        }

        public override bool Visible
        {
            get
            {
                // Same lookup as Name; an Id with no matching label reads as hidden.
                foreach (NutritionLabel label in CookDiary.NutritionLabels)
                {
                    if (label.Id == this.Id) return label.Visible;
                }

                return false;
            }
            set
            {
                throw new NotImplementedException("Visible von NutritionData kann nicht geändert werden. Ändere stattdessen die Eigenschaft Visible des dazugehörigen NutritionLabels.");
            }
        }

        public override XElement Save()
        {
            try
            {
                // Only Id and Value are stored, because the name and visibility live in the
                // matching label.
                return new XElement("nutritiondata",
                    new XElement("id", this.Id),
                    new XElement("value", this.Value));
            }
            catch (System.Exception exception)
            {
                return null;
            }
        }

        public override void Load(XElement element)
        {
            // Unlike the label's Load, a missing id or value element is skipped instead of
            // throwing, and Name is left alone because it cannot be set here.
            if (element != null)
        {
                var idElement = element.Element("id");
                if (idElement != null) this.Id = idElement.Value;
                var valueElement = element.Element("value");
                // Save writes the value in the invariant form, whatever the culture.
                if (valueElement != null) this.Value = Convert.ToDouble(valueElement.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
