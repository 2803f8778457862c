// Small working replacement of the library's planning part, written from the scripts' calls: the
// reader of planning files.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BehaviorCraft2Common.Utils;

namespace BehaviorCraft2.Planning.Utils {
	/// <summary>
	/// Reads a .PX file: &lt;Planning&gt;&lt;Goal Name="..."&gt; with &lt;ReachedWhen Name="checker"/&gt; and
	/// &lt;Decomposition&gt;s, each with &lt;Precondition Name="checker"/&gt;s and, in order, the
	/// &lt;Tree Name="..."/&gt;s of the planner's tree file that it decomposes to. Every checker name
	/// goes through the PlanningInstantiator as the file is read.
	/// </summary>
	public class PlanningBehaviorTreeLoader {
		public readonly Library Library = new Library();
		public readonly List<Goal> Goals = new List<Goal>();

		public PlanningBehaviorTreeLoader(string path, PlanningInstantiator instantiator) {
			foreach (XElement g in BehaviorTreeLoader.Load(path).Root.Elements("Goal")) {
				Goal goal = new Goal { Name = (string)g.Attribute("Name") };
				goal.ReachedWhen.AddRange(g.Elements("ReachedWhen").Select(c => instantiator.CheckerMethod((string)c.Attribute("Name"))));
				foreach (XElement d in g.Elements("Decomposition")) {
					DecompositionEntry decomposition = new DecompositionEntry();
					decomposition.Preconditions.AddRange(d.Elements("Precondition").Select(c => instantiator.CheckerMethod((string)c.Attribute("Name"))));
					decomposition.DecomposedTo.AddRange(d.Elements("Tree").Select(t => Library.Entry((string)t.Attribute("Name"))));
					goal.Decompositions.Add(decomposition);
				}
				Goals.Add(goal);
			}
		}

		public Goal GetGoalByName(string name) {
			return Goals.First(g => g.Name == name);
		}
	}
}
