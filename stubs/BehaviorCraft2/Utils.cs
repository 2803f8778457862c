// Small working replacement of the behaviour-tree library, written from the scripts' calls: the
// blackboards and the reader of tree files.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BehaviorCraft2Common.Utils {
	/// <summary>Named boards of values, one a tree.</summary>
	public static class BlackBoard {
		internal static readonly Dictionary<string, Dictionary<string, object>> boards = new Dictionary<string, Dictionary<string, object>>();

		/// <summary>Makes the board of that name, empty.</summary>
		public static void NewBehaviorTreeBlackBoard(string name) {
			boards[name] = new Dictionary<string, object>();
		}

		public static void WriteValueOnBlackBoard(string name, string key, object value) {
			boards[name][key] = value;
		}

		/// <summary>Throws KeyNotFoundException for a key that was never written.</summary>
		public static T GetValueFromBlackBoard<T>(string name, string key) {
			return (T)boards[name][key];
		}
	}

	/// <summary>
	/// Reads a .BTX file of named trees:
	/// &lt;BehaviorTrees&gt;&lt;Tree Name="..."&gt;one node&lt;/Tree&gt;...&lt;/BehaviorTrees&gt;, where a node is a
	/// Sequence or Selector of nodes, or an Action, Condition or Decorator (around one node) whose
	/// Name attribute and other attributes, the parameters, go to the NodeInstantiator.
	/// </summary>
	public class BehaviorTreeLoader {
		private readonly XElement trees;
		private readonly NodeInstantiator instantiator;

		/// <summary>The path is relative to the working directory; backslashes separate folders.</summary>
		public BehaviorTreeLoader(string path, NodeInstantiator instantiator) {
			trees = Load(path).Root;
			this.instantiator = instantiator;
		}

		internal static XDocument Load(string path) {
			return XDocument.Load(path.Replace('\\', Path.DirectorySeparatorChar));
		}

		/// <summary>A new tree, built afresh from the file.</summary>
		public BehaviorTree GetBehaviorTree(string name) {
			XElement tree = trees.Elements("Tree").FirstOrDefault(t => (string)t.Attribute("Name") == name)
				?? throw new KeyNotFoundException("The file has no tree " + name);
			return new BehaviorTree(Build(tree.Elements().Single()));
		}

		private Node Build(XElement node) {
			string kind = node.Name.LocalName;
			string name = (string)node.Attribute("Name");
			KeyValuePair<string, string>[] parameters = node.Attributes().Where(a => a.Name != "Name")
				.Select(a => new KeyValuePair<string, string>(a.Name.LocalName, a.Value)).ToArray();
			switch (kind) {
				case "Sequence":
					return new Sequence(node.Elements().Select(Build).ToArray());
				case "Selector":
					return new Selector(node.Elements().Select(Build).ToArray());
				case "Action":
					return instantiator.InstantiateActionNode(kind, name, parameters);
				case "Condition":
					return instantiator.InstantiateConditionNode(kind, name, parameters);
				case "Decorator":
					return instantiator.InstantiateDecoratorNode(kind, name, Build(node.Elements().Single()), parameters);
				default:
					throw new InvalidDataException("Unknown node " + kind);
			}
		}
	}
}
