/*
 * Renders template previews with NVelocity for the template editor. init must run first: it builds
 * the engine, sends its logging to NullLogSystem and creates an empty context. Each data change
 * rebuilds the context from the data map. Each template change evaluates the template against the
 * current context and returns the output as text. Parse errors and method-invocation errors are
 * rethrown as TemplateEngineException marked as template errors.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using norrivik.templateEditor;
using norrivik.templateEditor.data;
using NVelocity;
using NVelocity.App;

namespace norrivik.templateEditor.plugin
{
	/// <summary>
	/// 采用NVelocity作为模板引擎的插件类
	/// </summary>
	public class NVelocityPlugin : TemplateEnginePlugin
	{
		private VelocityContext context;
		private VelocityEngine engine;

		public NVelocityPlugin()
		{
		}

		public void init()
		{
			engine = new VelocityEngine();
			engine.SetProperty("runtime.log.logsystem.class", "NVelocity.Runtime.Log.NullLogSystem");
			engine.Init();
			context = new VelocityContext();
		}

		public void clean()
		{
			// After clean, onTemplateChanged throws a NullReferenceException until init runs
			// again, because engine is null.
			engine = null;
			context = null;
		}

		public string getTemplateEngineName()
		{
			return "NVelocity";
		}

		public void onDataChanged(Dictionary<string, DataEntity> data)
		{
			createContext(data);
		}

		public string onTemplateChanged(string template)
		{
			return doPreview(template);
		}

		/// <summary>
		/// 根据数据创建用于预览的值环境
		/// </summary>
		/// <param name="data">数据集合</param>
		private void createContext(Dictionary<string, DataEntity> data)
		{
			// A new context is built so that variables from earlier data do not remain. Each
			// top-level key becomes a template variable.
			context = new VelocityContext();
			foreach (string name in data.Keys)
			{
				context.Put(name, resolveData(data[name]));
			}
		}

		/// <summary>
		/// 处理数据实体对象
		/// </summary>
		/// <param name="data">数据实体对象</param>
		/// <returns>数据实体处理后的值对象</returns>
		private Object resolveData(DataEntity data)
		{
			// Recurses through nested objects and arrays; OBJECT becomes a string-keyed
			// dictionary, ARRAY a list in source order, a null entity puts null.
			switch (data?.Type)
			{
				case DataType.VALUE:
					return data.DataValue;
				case DataType.OBJECT:
					Dictionary<string, Object> retObj = new Dictionary<string, object>();
					foreach (string name in data.DataObject.Keys)
					{
						retObj.Add(name, resolveData(data.DataObject[name]));
					}
					return retObj;
				case DataType.ARRAY:
					ICollection<Object> retArr = new List<Object>();
					foreach (DataEntity obj in data.DataArray)
					{
						retArr.Add(resolveData(obj));
					}
					return retArr;
				default:
					return null;
			}
		}

		private string doPreview(string template)
		{
			StringWriter writer = new StringWriter();
			try
			{
				// The template is parsed on every call. Output builds up in writer and is returned
				// only if evaluation finishes without throwing.
				engine.Evaluate(context, writer, "LogTag", template);
			}
			catch (NVelocity.Exception.ParseErrorException e)
			{
				throw new TemplateEngineException(e.Message, TemplateEngineExceptionSource.TEMPLATE);
			}
			catch (NVelocity.Exception.MethodInvocationException e)
			{
				throw new TemplateEngineException(e.Message, TemplateEngineExceptionSource.TEMPLATE);
			}
			return writer.ToString();
		}
	}
}
