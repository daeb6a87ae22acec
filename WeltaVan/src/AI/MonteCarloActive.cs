/*
 * Grows a search tree one path at a time. SelectNextValue is called repeatedly with the candidate
 * values for each step. It descends from the root by an exploration score until it reaches a leaf,
 * expands that leaf, and after that hands out the first value of a shuffled list. BackPropagate
 * adds the outcome to every node on the recorded path and returns to the root. Nodes are locked
 * one at a time, so instances built with the copy constructor can share one tree across threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WeltaVan.AI
{
    public class MonteCarloActive<T>
    {
        /// <summary>
        /// Node the next call descends from. It is null once a leaf has been expanded in this
        /// round, which sends later calls to the random branch.
        /// </summary>
        protected MonteCarloActiveNode Current;
        readonly protected MonteCarloActiveNode First = new MonteCarloActiveNode();
        /// <summary>
        /// Path of nodes taken since the last Reset, root first. BackPropagate credits each of
        /// them, and Prune uses the list as the ancestor chain.
        /// </summary>
        List<MonteCarloActiveNode> Visited = new List<MonteCarloActiveNode>();
        bool CanExpand;
        protected Random random = new Random();

        public MonteCarloActive(MonteCarloActive<T> original)
        {
            // Shares the other instance's root, so both grow and read the same tree, while the
            // path and position stay separate per instance.
            First = original.First;
            Reset();
        }

        public MonteCarloActive()
        {
            Reset();
        }

        protected class MonteCarloActiveNode
        {
            public T Data;
            internal double TotalValue;
            internal double NumVisits = double.Epsilon; //Nonzero to avoid later division by zero
            internal int Descendents;
            double Mult;
            MonteCarloActiveNode[] Children;

            /// <summary>
            /// Average outcome per visit. For a child fresh from Expand, TotalValue is k*Epsilon
            /// and NumVisits is Epsilon, so Value is the random draw k itself.
            /// </summary>
            double Value { get { return TotalValue / NumVisits; } }

            public bool IsLeaf()
            {
                return Children == null;
            }

            public void UpdateStats(double value)
            {
                NumVisits++;
                // Mult is +1 or -1 as set at expansion, so the same outcome counts up for nodes
                // expanded with best and down for the others.
                TotalValue += value * Mult;
            }

            public MonteCarloActiveNode Select(ref bool canExpand)
            {
                MonteCarloActiveNode selection = null;
                double best = double.MinValue;

                foreach (var child in Children)
                {
                    lock (child)
                    {
                        // Average value plus an exploration bonus that grows with the parent's
                        // visits and shrinks with the child's. For example, with the parent at 3
                        // visits and the child at 1, the bonus is sqrt(ln 4 / 1) ≈ 1.18.
                        double score = child.Value + Math.Sqrt(Math.Log(NumVisits + 1) / child.NumVisits);
                        if (score > best)
                        {
                            selection = child;
                            best = score;
                        }
                    }
                }                

                return selection;
            }

            /// <summary>
            /// Keeps the tree bounded. Once Descendents times the child count reaches the
            /// threshold, it either passes the work to a random child with threshold 1, or drops
            /// the lowest-value child and subtracts that child's descendants here and in each
            /// ancestor listed before this node in maybeParents.
            /// </summary>
            public void Prune(List<MonteCarloActiveNode> maybeParents, int threshold = 75000000)
            {                
                // Checked once without the lock and again inside it, because the count can change
                // between the two checks.
                if (Descendents * Children.Length < threshold)
                    return;
                int childDiff = 0;

                lock (this)
                {
                    if (Descendents * Children.Length < threshold)
                        return;

                    // The remainder serves as a cheap varying choice of where to prune. With four
                    // or fewer children this branch is always taken.
                    if (Descendents % Children.Length < 4)
                    {
                        var child = Children.SelectRandom();

                        if (child.Children != null)
                        {
                            // The lock on this node is released while the child prunes, then taken
                            // again before the lock block exits.
                            Monitor.Exit(this);
                            var parents = new List<MonteCarloActiveNode>(maybeParents);
                            parents.Add(child);
                            child.Prune(parents, 1);
                            Monitor.Enter(this);
                        }

                        return;
                    }

                    double worst = Children[0].Value;
                    var worstNode = Children[0];
                    childDiff = worstNode.Descendents;
                    // Collects every child except the lowest-value one. When a lower value turns
                    // up, the previous lowest child takes that slot instead.
                    var top = new MonteCarloActiveNode[Children.Length - 1];

                    for (int i = 1; i < Children.Length; i++)
                    {
                        var node = Children[i];
                        if (Children[i].Value < worst)
                        {
                            node = worstNode;
                            worst = Children[i].Value;
                            worstNode = Children[i];
                            childDiff = worstNode.Descendents;
                        }
                        top[i - 1] = node;
                    }

                    Children = top;
                    Descendents -= childDiff;
                }

                foreach (var parent in maybeParents)
                {
                    // maybeParents runs root first, so the walk stops at this node and only its
                    // ancestors are adjusted.
                    if (parent == this) break;
                    
                    lock (parent)
                    {
                        parent.Descendents -= childDiff;
                    }
                }
            }

            public int Expand(IEnumerable<T> Values, double mult, System.Random random, List<MonteCarloActiveNode> tree)
            {
                // A starting TotalValue of k*Epsilon gives each new child its own random Value, so
                // ties among unvisited children break randomly.
                var children =
                    Values.Select(value =>
                        new MonteCarloActiveNode
                        {
                            Data = value,
                            Mult = mult,
                            TotalValue = random.Next() * double.Epsilon
                        }
                    );
                Children = children.ToArray();
                return Children.Length;
            }

            /// <summary>
            /// Picks the child with the highest average value, ignoring the exploration bonus. With
            /// log set, it also logs every child ordered by visit count.
            /// </summary>
            public MonteCarloActiveNode SelectBest(bool log)
            {
                double chosenValue = double.MinValue;
                MonteCarloActiveNode chosenNode = null;

                foreach (var child in Children)
                {
                    var value = child.Value;
                    if (value > chosenValue)
                    {
                        chosenValue = value;
                        chosenNode = child;
                    }
                }

                if (log)
                {
                    foreach (var child in Children.OrderBy(child => child.NumVisits))
                        Logger.Log("Value: {0:0.00} Visits: {1} Selection: {2}".FormatX(child.Value, child.NumVisits, child.Data));
                }

                return chosenNode;
            }
        }


        /// <summary>
        /// Lazily walks down from Current, yielding at each level the Data of the highest-value
        /// child until it reaches a leaf, and locks each node while reading it.
        /// </summary>
        public IEnumerable<T> BestValues(bool log = false)
        {
            var next = Current;

            while (true)
            {
                lock (next)
                {
                    if (next.IsLeaf()) yield break;

                    next = next.SelectBest(log);
                    yield return next.Data;
                }
            }
        }

        public T SelectNextValue(IEnumerable<T> Values, bool best, bool preShuffled = false)
        {
            // Null means a leaf was already expanded this round, so the rest is played out
            // randomly without touching the tree.
            if (Current == null)
            {
                if (!preShuffled)
                    Values = Values.Shuffled();
                return Values.First();
            }    

            lock (Current)
            {
                if (Current.IsLeaf())
                {
                    // best decides whether outcomes count as positive (1) or negative (-1) for
                    // these new children.
                    var num = Current.Expand(Values, best ? 1 : -1, random, Visited);
                                    
                    // The lock on Current is released while every node on the path gets its
                    // descendant count raised and a chance to prune, then taken again.
                    Monitor.Exit(Current);    
                    foreach (var old in Visited)
                    {
                        lock (old)
                        {
                            old.Descendents += num;
                        }
                        
                        old.Prune(Visited);
                    }
                    Monitor.Enter(Current);

                    var result =  Current.Select(ref CanExpand);

                    Visited.Add(result);
                    // Clearing Current sends the remaining calls up to BackPropagate to the random
                    // branch.
                    Current = null;
                    return result.Data;
                }

                Current = Current.Select(ref CanExpand);
                Visited.Add(Current);
                return Current.Data; 
            }
        }

        void Reset()
        {
            Visited.Clear();
            Visited.Add(Current = First);
            CanExpand = true;
        }

        /// <summary>
        /// Adds the outcome to every node on this round's path, root included, then restarts at the
        /// root. Call once per finished round.
        /// </summary>
        public void BackPropagate(double value)
        {
            foreach (var node in Visited) 
            {
                lock (node)
                {
                    node.UpdateStats(value);
                }
            }

            Reset();
        }
    }
}
