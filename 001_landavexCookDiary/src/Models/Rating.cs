using System;
using System.IO;
using System.Xml.Linq;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.Models
{
    /// <summary>
    /// A rating from Min to Max. Only Value is saved; Min and Max come from the constructor.
    /// </summary>
    public class Rating : ObservableObject
    {
        private int value;

        public Rating(int min, int max, int value)
        {
            Min = min;
            Max = max;
            Value = value;
        }

        public int Min { get; private set; }

        public int Max { get; private set; }

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                RaisePropertyChanged("Value");
            }
        }

        public XElement Save(string elementName)
        {
            return new XElement(elementName, Value);
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public void Load(BinaryReader reader)
        {
            Value = reader.ReadInt32();
        }

        /// <summary>
        /// Reads the child element of that name; without one the value stays as it is.
        /// </summary>
        public void Load(string elementName, XElement parentElement)
        {
            XElement element = parentElement.Element(elementName);
            if (element != null) Value = Convert.ToInt32(element.Value);
        }
    }
}
