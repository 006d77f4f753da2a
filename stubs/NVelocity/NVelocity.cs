// Plain stand-in for NVelocity, which no package registry serves here: only what NVelocityPlugin
// calls. Evaluate merges $name, ${name}, $!name, $!{name}, dotted $a.b.c over dictionaries,
// #foreach($x in $list) and #if($ref)/#else, each closed by #end; nothing else of Velocity.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using NVelocity.Exception;

namespace NVelocity
{
    public class VelocityContext
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void Put(string key, object value)
        {
            values[key] = value;
        }
    }
}

namespace NVelocity.Exception
{
    public class ParseErrorException : System.Exception
    {
        public ParseErrorException(string message) : base(message) { }
    }

    public class MethodInvocationException : System.Exception
    {
    }
}

namespace NVelocity.App
{
    public class VelocityEngine
    {
        // Groups: 1 loop name, 2 list; 3 condition; 4 else/end; 5 quiet "!", 6 or 7 reference.
        private static readonly Regex token = new Regex(
            @"#foreach\s*\(\s*\$(\w+)\s+in\s+\$!?\{?([\w.]+)\}?\s*\)|#if\s*\(\s*\$!?\{?([\w.]+)\}?\s*\)" +
            @"|#(else|end)\b|\$(!?)(?:\{([\w.]+)\}|([A-Za-z]\w*(?:\.[A-Za-z]\w*)*))");

        private class Block
        {
            public Match start;
            public List<object> body = new List<object>();
            public List<object> otherwise;
        }

        /// <summary>
        /// Both arguments are ignored in this stub, unlike NVelocity, where SetProperty stores a
        /// setting that the engine reads when it is initialised.
        /// </summary>
        public void SetProperty(string key, object value) { }

        public void Init() { }

        /// <summary>
        /// The logTag argument is unused in this stub, unlike NVelocity, which names its log
        /// messages with it.
        /// </summary>
        public bool Evaluate(VelocityContext context, TextWriter writer, string logTag, string template)
        {
            List<object> root = new List<object>(), items = root;
            Stack<Block> open = new Stack<Block>();
            int at = 0;
            foreach (Match m in token.Matches(template))
            {
                items.Add(template.Substring(at, m.Index - at));
                at = m.Index + m.Length;
                if (m.Groups[1].Success || m.Groups[3].Success)
                {
                    Block block = new Block { start = m };
                    items.Add(block);
                    open.Push(block);
                    items = block.body;
                }
                else if (m.Groups[4].Success && open.Count == 0)
                {
                    throw new ParseErrorException("#" + m.Groups[4].Value + " with no block open at line " + lineOf(template, m.Index));
                }
                else if (m.Groups[4].Value == "else")
                {
                    items = open.Peek().otherwise = new List<object>();
                }
                else if (m.Groups[4].Success)
                {
                    open.Pop();
                    items = open.Count == 0 ? root : open.Peek().otherwise ?? open.Peek().body;
                }
                else
                {
                    items.Add(m);
                }
            }
            if (open.Count > 0)
            {
                Match start = open.Peek().start;
                throw new ParseErrorException(start.Value + " without #end at line " + lineOf(template, start.Index));
            }
            items.Add(template.Substring(at));
            // Parsed whole before this, so a fault above has written nothing.
            render(root, new Dictionary<string, object>(context.values), writer);
            return true;
        }

        private static int lineOf(string template, int index)
        {
            return template.Substring(0, index).Split('\n').Length;
        }

        private static void render(List<object> items, Dictionary<string, object> names, TextWriter output)
        {
            foreach (object item in items)
            {
                Block block = item as Block;
                Match m = item as Match;
                if (block != null && block.start.Groups[1].Success)
                {
                    string name = block.start.Groups[1].Value;
                    IEnumerable list = resolve(block.start.Groups[2].Value, names) as IEnumerable;
                    foreach (object element in (list is string ? null : list) ?? new object[0])
                    {
                        names[name] = element;
                        render(block.body, names, output);
                    }
                    names.Remove(name);
                }
                else if (block != null)
                {
                    // Any non-null value takes the body in this stub, so a false Boolean still
                    // counts as true, unlike Velocity, which treats false as false.
                    bool holds = resolve(block.start.Groups[3].Value, names) != null;
                    render(holds ? block.body : block.otherwise ?? new List<object>(), names, output);
                }
                else if (m != null)
                {
                    object value = resolve(m.Groups[6].Value + m.Groups[7].Value, names);
                    output.Write(value != null ? value.ToString() : m.Groups[5].Value == "!" ? "" : m.Value);
                }
                else
                {
                    output.Write(item);
                }
            }
        }

        private static object resolve(string path, Dictionary<string, object> names)
        {
            string[] parts = path.Split('.');
            object value;
            names.TryGetValue(parts[0], out value);
            for (int i = 1; i < parts.Length && value != null; i++)
            {
                IDictionary map = value as IDictionary;
                value = map != null && map.Contains(parts[i]) ? map[parts[i]] : null;
            }
            return value;
        }
    }
}
