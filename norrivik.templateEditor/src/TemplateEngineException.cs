/*
 * Defines an exception that records whether a failure came from the data, the template or
 * elsewhere.
 */
using System;

namespace norrivik.templateEditor {
    public enum TemplateEngineExceptionSource { DATA, TEMPLATE, OTHER }

    public class TemplateEngineException : Exception {
        private TemplateEngineExceptionSource source;

        public TemplateEngineExceptionSource ErrorSource => source;

        /// <summary>
        /// Callers that omit the source get OTHER.
        /// </summary>
        public TemplateEngineException(string message, TemplateEngineExceptionSource source = TemplateEngineExceptionSource.OTHER) : base(message) {
            this.source = source;
        }
    }
}
