/*
 * Defines the features the AI evaluates positions with and assembles them for a game. Each
 * classifier reports a raw count for one team, and ClassifierBase maps that count linearly onto a
 * score. ClassifierSet collects the common classifiers and the army-specific ones, Light first and
 * then Dark, into one list.
 */
using WeltaVan;
using System;
using System.Collections.Generic;

namespace Chess2.AI {
	public interface Classifier{
		double Score(Game game);
		int Count(Game game);
		string Name {get;}
		Color Team {get;}
	}
	
	public abstract class ClassifierBase : Classifier{
		private double Increment;
		
		public abstract int Count(Game game);
		public virtual string Name {
			get{ return this.GetType().Name; }
		}
		public Color Team {get; private set;}
		
		protected ClassifierBase(Color team, int maxCount){
			Team = team;
			// Scale so a count equal to maxCount scores +1 and zero scores -1, e.g. maxCount 8
			// gives 0.25 per unit, so 4 pawns score 0.
			Increment = 2.0/maxCount;
		}
		
		public double Score(Game game) {
			// Counts above maxCount score above +1, since nothing clamps the result.
			return (Count(game)*Increment) - 1.0;
		}
	}
	
	public static class ClassifierSet{
		private static Dictionary<Type, Func<Game, Color, ICollection<Classifier>>> PerArmy
			= new Dictionary<Type, Func<Game, Color, ICollection<Classifier>>> {
                  {typeof(Classic), Classifiers.Classic.Get},
                  {typeof(Empowered), Classifiers.Empowered.Get},
                  {typeof(TwoKings), Classifiers.TwoKings.Get},
                  {typeof(Reaper), Classifiers.Reaper.Get},
                  {typeof(Animals), Classifiers.Animals.Get},
                  {typeof(Nemesis), Classifiers.Nemesis.Get}
              };

		public static ICollection<Classifier> Get(Game game){
			var classifiers = new List<Classifier>();
			foreach(var team in new[]{Color.Light, Color.Dark}){
				
				var common = Classifiers.Common.Get(game, team);
				classifiers.AddRange(common);
				
				var armyType = game.Situation.Matchup.Team(team).Army.GetType();
				// The dictionary indexer throws if the team's army type has no entry.
				var matchupSpecific = PerArmy[armyType](game, team);
				classifiers.AddRange(matchupSpecific);
			}
			return classifiers;
		}
	}
}
