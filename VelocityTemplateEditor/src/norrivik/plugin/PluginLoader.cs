/*
 * Finds the DLLs in a folder whose file names start with the prefix, loads them, and creates one
 * instance of each concrete class that implements T. The three passes run in order: load the
 * assemblies, collect the matching types, then construct each one. A folder that does not exist
 * gives an empty list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace norrivik.plugin
{
    class PluginLoader
    {
        public static ICollection<T> loadPlugins<T>(String folder, String prefix = "")
        {
            String[] libraries = null;
            if (Directory.Exists(folder))
            {
                libraries = Directory.GetFiles(folder, prefix + "*.dll");
            }
            else return new List<T>();

            ICollection<Assembly> assembliesToLoad = new List<Assembly>(libraries.Length);

            foreach (String dllToLoad in libraries)
            {
                // GetAssemblyName throws for a file that is not a managed assembly, which ends the
                // whole call.
                Assembly assembly = Assembly.Load(AssemblyName.GetAssemblyName(dllToLoad));
                assembliesToLoad.Add(assembly);
            }

            Type interfaceType = typeof(T);  
            
            ICollection<Type> pluginTypes = new List<Type>();
            foreach (Assembly assembly in assembliesToLoad)
            {
                if( assembly != null )
                {
                    Type[] types = assembly.GetTypes() ; 
            
                    foreach (Type type in types) { 

                        // GetInterface searches implemented interfaces only, so T must be an
                        // interface type or nothing will match.
                        if (!type.IsInterface && !type.IsAbstract && type.GetInterface(interfaceType.FullName) != null) {  
                            pluginTypes.Add(type);  
                        }       
                    }
                }
            }

            ICollection<T> plugins = new List<T>(pluginTypes.Count);

            foreach (Type type in pluginTypes) { 
                // CreateInstance needs a public parameterless constructor and throws
                // MissingMethodException without one.
                T plugin= (T)Activator.CreateInstance(type); 
                plugins.Add(plugin); 
                    
            } 

            return plugins;
        }
    }
}
