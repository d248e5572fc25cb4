/*
 * Holds an ordered list of render nodes for one object. Execute walks the nodes in insertion
 * order, and each appends draw calls to the shared collection, so calls from later nodes come
 * after those from earlier ones.
 */
using System.Collections;
using System.Collections.Generic;

using SteelAssaultCs.Interfaces;

using SteelAssaultCs.Graphics.DrawCalls;

using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine {
	class RenderPipeline : ICopyable<RenderPipeline>, IEnumerable<RenderNode> {

		public readonly List<RenderNode> nodes = new List<RenderNode>();

		public RenderPipeline(params RenderNode[] nodes) {
			// A null params array is treated as empty.
			foreach (RenderNode n in nodes ?? new RenderNode[0]) {
				this.Add(n);
			}
		}

		public void Execute(ICollection<DrawCall> ret, GameObject obj) {
			foreach (RenderNode n in this.nodes) {
				n.draw(ret, obj);
			}
		}

		public void Copy(RenderPipeline r) {
			this.nodes.Clear();
			foreach (RenderNode node in r.nodes) {
				this.nodes.Add(node);
			}
		}

		public void Add(RenderNode n) {
			this.nodes.Add(n);
		}

		public IEnumerator<RenderNode> GetEnumerator() {
			return this.nodes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}
}
