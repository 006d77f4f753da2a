/*
 * Models a data tree whose nodes each hold a string, a keyed map of child nodes or a collection of
 * child nodes, with Type telling which.
 */
using System;
using System.Collections.Generic;

namespace norrivik.templateEditor.data {
    public enum DataType {
        VALUE, OBJECT, ARRAY
    }

    public class DataEntity {
        /// <summary>
        /// Each constructor sets only its matching field, leaving the other two null, so read Type
        /// before using them.
        /// </summary>
        private DataType type;
        private string dataValue;
        private Dictionary<string, DataEntity> dataObject;
        private ICollection<DataEntity> dataArray;

        public DataType Type => type;
        public string DataValue => dataValue;
        public Dictionary<string, DataEntity> DataObject => dataObject;
        public ICollection<DataEntity> DataArray => dataArray;

        public DataEntity(string value) {
            type = DataType.VALUE;
            dataValue = value;
        }

        public DataEntity(Dictionary<string, DataEntity> obj) {
            type = DataType.OBJECT;
            dataObject = obj;
        }

        public DataEntity(ICollection<DataEntity> array) {
            type = DataType.ARRAY;
            dataArray = array;
        }
    }
}
