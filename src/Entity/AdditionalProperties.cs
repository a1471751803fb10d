using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace CaltaTor.MicomTool.Update.Entity {
    /// <summary>
    /// The additional properties on update category information class.
    /// </summary>
    [Serializable]
    public class AdditionalProperties {
        private string id;
        private string description;
        private string toolName;
        private string requiredLicense;
        private bool allowsAllToolsExecuting;
        /// <summary>
        /// The collections are created here and have no setters, so the XML serializer fills them
        /// in place and they are never null, even for an instance read from XML without those
        /// elements.
        /// </summary>
        private Collection<string> exceptiveToolsPath = new Collection<string>();
        private Collection<DeviceFilter> relatedDevices = new Collection<DeviceFilter>();
        private Collection<string> updatePreconditions = new Collection<string>();
        private Collection<string> updateConcurrentConditions = new Collection<string>();

        /// <summary>
        /// The constructor to generate an additional properties on update category information instance by deserialization.
        /// </summary>
        public AdditionalProperties() {
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public string Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description {
            get {
                return description;
            }
            set {
                description = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the tool to be executed.
        /// </summary>
        public string ToolName {
            get {
                return toolName;
            }
            set {
                toolName = value;
            }
        }

        /// <summary>
        /// Gets or sets the license required to use the tool.
        /// </summary>
        public string RequiredLicense {
            get {
                return requiredLicense;
            }
            set {
                requiredLicense = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not updates are allowed to execute even if the executing tools is running.
        /// </summary>
        public bool AllowsAllToolsExecuting {
            get {
                return allowsAllToolsExecuting;
            }
            set {
                allowsAllToolsExecuting = value;
            }
        }

        /// <summary>
        /// Gets the collection of exceptive tool name which specifies the absolute path.
        /// </summary>
        public Collection<string> ExceptiveToolsPath {
            get {
                return exceptiveToolsPath;
            }
        }

        /// <summary>
        /// Gets the collection of the related device.
        /// </summary>
        public Collection<DeviceFilter> RelatedDevices {
            get {
                return relatedDevices;
            }
        }

        /// <summary>
        /// Gets the collection of precondition for the update.
        /// </summary>
        public Collection<string> UpdatePreconditions {
            get {
                return updatePreconditions;
            }
        }

        /// <summary>
        /// Gets the collection of precondition for simultaneous update.
        /// </summary>
        public Collection<string> UpdateConcurrentConditions {
            get {
                return updateConcurrentConditions;
            }
        }

        /// <summary>
        /// Returns the serialized XML string of the additional properties.
        /// </summary>
        /// <returns>
        /// A string of XML.
        /// </returns>
        public string XmlSerialize() {
            // Goes through the shared Serializer so the XML format matches what XmlDeserialize
            // reads back.
            return Serializer.Serialize(this);
        }

        /// <summary>
        /// Deserializes the XML string to the additional properties.
        /// </summary>
        /// <param name="xml">
        /// The string of XML to be deserialized.
        /// </param>
        /// <returns>
        /// The additional propertie or a null reference(Nothing in Visual Basic) if the given string could not deserialize.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// xml is a null reference(Nothing in Visual Basic).
        /// </exception>
        public static AdditionalProperties XmlDeserialize(string xml) {
            if (xml == null) {
                throw new ArgumentNullException("xml");
            }
            // The "as" cast yields null when the XML describes a different type, matching the
            // documented null result for XML that cannot be read.
            return Serializer.Deserialize(typeof(AdditionalProperties), xml) as AdditionalProperties;
        }
    }
}
