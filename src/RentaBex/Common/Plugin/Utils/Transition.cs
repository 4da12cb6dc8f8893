/*
 * Describes a move from one ActionState to another, triggered either by a condition callback or
 * after a set duration, and tagged with a TransitionType.
 */
using System;

namespace RentaBex.Common.Plugin.Utils
{
    [Serializable]
    public class Transition {

        public ActionState ActionStateStart { get; set; }
        public ActionState ActionStateEnd { get; set; }
        public Func<bool> Condition { get; set; }
        public TransitionType TransitionType { get; set; }
        public float TransitionDuration { get; set; }

        /// <summary>
        /// Condition-based form; TransitionDuration keeps its default of zero here.
        /// </summary>
        public Transition(ActionState actionStateStart, ActionState actionStateEnd, Func<bool> condition, TransitionType transitionType)
        {
            ActionStateStart = actionStateStart;
            ActionStateEnd = actionStateEnd;
            Condition = condition;
            TransitionType = transitionType;
        }
        /// <summary>
        /// Time-based form; Condition is left null, so it cannot be invoked for transitions built
        /// this way.
        /// </summary>
        public Transition(ActionState actionStateStart, ActionState actionStateEnd, float transitionDuration, TransitionType transitionType)
        {
            ActionStateStart = actionStateStart;
            ActionStateEnd = actionStateEnd;
            TransitionDuration = transitionDuration;
            TransitionType = transitionType;
        }
    }
}
