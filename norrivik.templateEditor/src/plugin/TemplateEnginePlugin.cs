using norrivik.templateEditor.data;
using System.Collections.Generic;

namespace norrivik.templateEditor.plugin {
    /// <summary>
    /// Engines are plugins; init runs before use and clean releases what init set up.
    /// </summary>
    public interface TemplateEnginePlugin {
        /// <summary>
        /// The name identifies the engine to the editor.
        /// </summary>
        string getTemplateEngineName();
        void init();
        void clean();

        /// <summary>
        /// Called when the template changed.
        /// Template is a string representation of the current template in the editor window
        /// </summary>
        string onTemplateChanged(string template);

        /// <summary>
        /// Called when the data changed.
        /// Data is an object graph of the data
        /// </summary>
        void onDataChanged(Dictionary<string, DataEntity> data);
    }
}
