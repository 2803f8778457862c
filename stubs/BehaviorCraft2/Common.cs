// Small working replacement of the behaviour-tree library, written from the scripts' calls: nodes,
// the two composites and the tree.
using System.Collections.Generic;

namespace BehaviorCraft2Common {
	public enum NodeStatus { IDLE, RUNNING, SUCCESS, FAILED }

	public abstract class Node {
		public NodeStatus status = NodeStatus.IDLE;
		/// <summary>Set by whoever runs the node, before each Execute.</summary>
		public BehaviorTree parentTree;

		/// <summary>Sets the node back to IDLE, so its next Execute starts a fresh run.</summary>
		public virtual void Clear() {
			status = NodeStatus.IDLE;
		}

		/// <summary>One tick.</summary>
		public abstract void Execute();
	}

	public abstract class Action : Node {
	}

	public abstract class Condition : Node {
	}

	public abstract class Decorator : Node {
	}

	/// <summary>
	/// Runs its children in order, going on to the next child while they end in passOn and
	/// remembering across ticks which child runs. It ends as the first child that ends otherwise,
	/// or in passOn when all have.
	/// </summary>
	public abstract class Composite : Node {
		private readonly NodeStatus passOn;
		private readonly Node[] children;
		private int current;

		protected Composite(NodeStatus passOn, Node[] children) {
			this.passOn = passOn;
			this.children = children;
		}

		public override void Clear() {
			base.Clear();
			current = 0;
			foreach (Node child in children) {
				child.Clear();
			}
		}

		public override void Execute() {
			status = NodeStatus.RUNNING;
			for (; current < children.Length; current++) {
				Node child = children[current];
				child.parentTree = parentTree;
				child.Execute();
				if (child.status != passOn) {
					if (child.status != NodeStatus.RUNNING) {
						status = child.status;
					}
					return;
				}
			}
			status = passOn;
		}
	}

	/// <summary>Succeeds when all its children have; fails at the first that fails.</summary>
	public class Sequence : Composite {
		public Sequence(params Node[] children) : base(NodeStatus.SUCCESS, children) {
		}
	}

	/// <summary>Tries its children in order until one succeeds; fails when all have failed.</summary>
	public class Selector : Composite {
		public Selector(params Node[] children) : base(NodeStatus.FAILED, children) {
		}
	}

	public class BehaviorTree {
		internal readonly Node Root;

		/// <summary>The blackboard its nodes read and write.</summary>
		public string BlackBoardName;

		public BehaviorTree(Node root) {
			Root = root;
		}

		public NodeStatus Status {
			get { return Root.status; }
		}

		/// <summary>One tick of the root node.</summary>
		public void Execute() {
			Root.parentTree = this;
			Root.Execute();
		}

		public void Clear() {
			Root.Clear();
		}
	}

	/// <summary>Makes the action, condition and decorator nodes that a tree file names.</summary>
	public abstract class NodeInstantiator {
		public abstract Action InstantiateActionNode(string nodeType, string nodeName, params KeyValuePair<string, string>[] parameters);
		public abstract Condition InstantiateConditionNode(string nodeType, string nodeName, params KeyValuePair<string, string>[] parameters);
		public abstract Decorator InstantiateDecoratorNode(string nodeType, string nodeName, Node child, params KeyValuePair<string, string>[] parameters);
	}
}
