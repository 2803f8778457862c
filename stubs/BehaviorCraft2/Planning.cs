// Small working replacement of the library's planning part, written from the scripts' calls: goals
// and their decompositions, the planner, and the node that plans a goal and runs the plan.
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorCraft2Common;
using BehaviorCraft2Common.Utils;

namespace BehaviorCraft2.Planning {
	public class PreconditionEntry {
		/// <summary>Whether a goal is reached or a decomposition may be chosen.</summary>
		public delegate bool ConditionCheck();
	}

	/// <summary>Turns the checker names of a planning file into checks.</summary>
	public abstract class PlanningInstantiator {
		public abstract PreconditionEntry.ConditionCheck CheckerMethod(string name);
	}

	/// <summary>A tree that decompositions decompose to, by its name in the planner's tree file.</summary>
	public class LibraryEntry {
		public string Name;
	}

	public class Library {
		public readonly List<LibraryEntry> Entries = new List<LibraryEntry>();

		/// <summary>The entry of that name, added at its first use: one name, one entry.</summary>
		public LibraryEntry Entry(string name) {
			LibraryEntry entry = Entries.FirstOrDefault(e => e.Name == name);
			if (entry == null) {
				entry = new LibraryEntry { Name = name };
				Entries.Add(entry);
			}
			return entry;
		}
	}

	/// <summary>One way to reach a goal: its trees, run in order, when its preconditions hold.</summary>
	public class DecompositionEntry {
		public readonly List<PreconditionEntry.ConditionCheck> Preconditions = new List<PreconditionEntry.ConditionCheck>();
		public readonly List<LibraryEntry> DecomposedTo = new List<LibraryEntry>();
		public int TimesSelected;
	}

	public class Goal {
		public string Name;
		public int TimesSelected;
		/// <summary>The goal is reached when all of these hold.</summary>
		public readonly List<PreconditionEntry.ConditionCheck> ReachedWhen = new List<PreconditionEntry.ConditionCheck>();
		public readonly List<DecompositionEntry> Decompositions = new List<DecompositionEntry>();

		public bool IsReached() {
			return ReachedWhen.All(check => check());
		}
	}

	/// <summary>
	/// Chooses decompositions for the planning nodes (the goals come with the nodes) and gives them
	/// the trees of its library, one tree an entry, loaded once. With replanning, a planning node
	/// tries the next decomposition after one fails; verbose writes each choice to standard output.
	/// </summary>
	public class Planner {
		private readonly Dictionary<LibraryEntry, BehaviorTree> trees;
		public readonly bool Replanning;
		private readonly bool verbose;

		public Planner(List<Goal> goals, BehaviorTreeLoader loader, Library library, bool replanning, bool verbose) {
			trees = library.Entries.ToDictionary(entry => entry, entry => loader.GetBehaviorTree(entry.Name));
			Replanning = replanning;
			this.verbose = verbose;
		}

		/// <summary>
		/// The first decomposition, in file order, that has not failed and whose preconditions hold,
		/// counted as chosen with its goal; null when there is none.
		/// </summary>
		public DecompositionEntry Plan(Goal goal, List<DecompositionEntry> failed) {
			DecompositionEntry chosen = goal.Decompositions.FirstOrDefault(d => !failed.Contains(d) && d.Preconditions.All(check => check()));
			if (chosen != null) {
				goal.TimesSelected++;
				chosen.TimesSelected++;
			}
			if (verbose) {
				Console.WriteLine(goal.Name + ": " + (chosen == null ? "nothing left" : string.Join(", ", chosen.DecomposedTo.Select(e => e.Name))));
			}
			return chosen;
		}

		/// <summary>The decomposition's trees, set back to IDLE, in sequence.</summary>
		public Node Decompose(DecompositionEntry decomposition) {
			return new Sequence(decomposition.DecomposedTo.Select(entry => {
				trees[entry].Clear();
				return trees[entry].Root;
			}).ToArray());
		}
	}

	/// <summary>
	/// Plans its goal at its first tick with the "Planner" of its tree's blackboard, then runs the
	/// plan one tick a frame under its own tree. It succeeds when the plan does and the goal is
	/// reached. A plan that fails or leaves the goal unreached is replanned without that
	/// decomposition, counted under "(goal)Replans", when the planner replans; else the node fails.
	/// </summary>
	public class PlanningNode : Node {
		private readonly Goal goal;
		private readonly List<DecompositionEntry> failed = new List<DecompositionEntry>();
		private Planner planner;
		private DecompositionEntry chosen;
		private Node plan;

		public PlanningNode(Goal goal) {
			this.goal = goal;
		}

		public override void Clear() {
			base.Clear();
			failed.Clear();
			plan = null;
		}

		public override void Execute() {
			if (status == NodeStatus.IDLE) {
				planner = BlackBoard.GetValueFromBlackBoard<Planner>(parentTree.BlackBoardName, "Planner");
				if (goal.IsReached()) {
					status = NodeStatus.SUCCESS;
					return;
				}
				Plan();
			}
			if (status != NodeStatus.RUNNING) {
				return;
			}
			plan.parentTree = parentTree;
			plan.Execute();
			if (plan.status == NodeStatus.SUCCESS && goal.IsReached()) {
				status = NodeStatus.SUCCESS;
			}
			else if (plan.status == NodeStatus.SUCCESS || plan.status == NodeStatus.FAILED) {
				failed.Add(chosen);
				if (!planner.Replanning) {
					status = NodeStatus.FAILED;
					return;
				}
				Dictionary<string, object> board = BlackBoard.boards[parentTree.BlackBoardName];
				string key = goal.Name + "Replans";
				board[key] = (int)board.GetValueOrDefault(key, 0) + 1;
				Plan();
			}
		}

		private void Plan() {
			chosen = planner.Plan(goal, failed);
			status = chosen == null ? NodeStatus.FAILED : NodeStatus.RUNNING;
			if (chosen != null) {
				plan = planner.Decompose(chosen);
			}
		}
	}
}
