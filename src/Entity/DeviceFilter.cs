using System;

namespace CaltaTor.MicomTool.Update.Entity
{
    /// <summary>
    /// A device that updates are related to, named by its microcontroller, nickname and product.
    /// </summary>
    [Serializable]
    public class DeviceFilter
    {
        /// <summary>
        /// Gets or sets the name of the microcontroller.
        /// </summary>
        public string MicrocontrollerName { get; set; }

        /// <summary>
        /// Gets or sets the nickname of the device.
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets a value indicating whether no field is set.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.ToString().Length == 0; }
        }

        /// <summary>
        /// Decides whether the device is related to the specified one: the fields set on both
        /// sides must be equal, and there must be at least one. An empty device is related to all.
        /// </summary>
        public bool HasRelation(DeviceFilter filter)
        {
            if (filter == null || this.IsEmpty)
            {
                return true;
            }

            bool related = false;
            string[] mine = this.fields();
            string[] theirs = filter.fields();
            for (int i = 0; i < mine.Length; i++)
            {
                if (!string.IsNullOrEmpty(mine[i]) && !string.IsNullOrEmpty(theirs[i]))
                {
                    if (!mine[i].Equals(theirs[i], StringComparison.Ordinal))
                    {
                        return false;
                    }
                    related = true;
                }
            }
            return related;
        }

        /// <summary>
        /// Returns the name of the filter: the fields that are set, separated by commas.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", Array.FindAll(this.fields(), field => !string.IsNullOrEmpty(field)));
        }

        /// <summary>
        /// Two filters with the same name are the same filter.
        /// </summary>
        public override bool Equals(object obj)
        {
            DeviceFilter other = obj as DeviceFilter;
            return other != null && string.Equals(this.ToString(), other.ToString(), StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns a hash code made from the name of the filter.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        private string[] fields()
        {
            return new string[] { this.MicrocontrollerName, this.Nickname, this.ProductName };
        }
    }
}
