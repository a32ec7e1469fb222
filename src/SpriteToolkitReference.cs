/*
 * Lets a component take its toolkit settings from another toolkit component or from a profile
 * asset instead of holding its own. On a rebuild, updateState walks the next-source chain from
 * this component to its end. It subscribes to every link so later changes reach
 * SourcePropertiesChanged, then applies the properties of the last link to the destination
 * renderer. A cycle found during the walk is broken by clearing the offending component field.
 * Notices with the flag false only re-apply; a destroyed source or a changed field rebuilds the
 * chain.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [ExecuteAlways]
	[AddComponentMenu("Rendering/Sprite Toolkit Reference")]
    public class SpriteToolkitReference : SpriteToolkitBehaviour
    {
        /// <summary>
        /// Links subscribed to during the last rebuild, kept so UnRegisterFromAdjustments can
        /// unsubscribe exactly those before subscribing again.
        /// </summary>
        private System.Collections.Generic.Stack<IToolkitSource> lastPropertiesSourceChain = new System.Collections.Generic.Stack<IToolkitSource>(3);
        /// <summary>
        /// Starts at the default properties so updateState has something to apply before the first
        /// chain rebuild.
        /// </summary>
        private IToolkitSource lastAppliedSource = DefaultToolkit.Default;
        /// <summary>
        /// Scratch stack filled by fillSourcesPath; RegisterToPropertiesSource pops it empty on
        /// each rebuild.
        /// </summary>
        private System.Collections.Generic.Stack<IToolkitSource> dependencyChain = new System.Collections.Generic.Stack<IToolkitSource>(3);

        [SerializeField]
        [Tooltip("The source of the sprite toolkit parameters.")]
        private ToolkitSource m_Source = ToolkitSource.ToolkitComponent;
        public ToolkitSource Source
        {
            get { return m_Source; }
            // Switching the kind of source always rebuilds the chain.
            set { m_Source = value; updateState(true); }
        }

        [SerializeField]
        private SpriteToolkitBehaviour m_Component = null;
        public SpriteToolkitBehaviour Component
        {
            get { return m_Component; }
            // Rebuilds only when the component kind is selected; otherwise the value is just
            // stored and takes effect once Source switches to it.
            set { m_Component = value; if (m_Source == ToolkitSource.ToolkitComponent) { updateState(true); } }
        }

        [SerializeField]
        private SpriteToolkitProfile m_ToolkitProfile = null;
        public SpriteToolkitProfile ToolkitProfile
        {
            get { return m_ToolkitProfile; }
            set { m_ToolkitProfile = value; if (m_Source == ToolkitSource.ProfileAsset) { updateState(true); } }
        }

        /// <summary>
        /// With the flag set, the top of the filled stack is the last link pushed, the end of the
        /// chain, and its properties are the ones applied. Subscribers are told before Apply runs.
        /// </summary>
        protected override void updateState(bool updateDependencyChain)
        {
            if (updateDependencyChain)
            {
                dependencyChain.Clear();
                fillSourcesPath(dependencyChain);
                lastAppliedSource = dependencyChain.Peek();
                RegisterToPropertiesSource(dependencyChain);
            }
            InvokeSubscribers(this, updateDependencyChain);
            Apply(lastAppliedSource.getProperties(), m_DestinationRenderer, currentRendererType, m_MaterialSlot);
        }

        public override bool isFinalSource()
        {            
            // The this != null test uses Unity's destroyed-object check. A destroyed or disabled
            // reference ends the chain, as does an empty field for the selected source kind.
            if (this != null && enabled)
            {

                switch (m_Source)
                {
                    case ToolkitSource.ProfileAsset:
                        return m_ToolkitProfile == null;
                    case ToolkitSource.ToolkitComponent:
                    default:
                        return m_Component == null;
                }
            }
            return true;
        }

        public override IToolkitSource getNextSource()
        {
            switch (m_Source)
            {
                case ToolkitSource.ProfileAsset:
                    return m_ToolkitProfile;
                case ToolkitSource.ToolkitComponent:
                default:
                    return m_Component;
            }
        }

        /// <summary>
        /// Pushes this component, then follows getNextSource until a link reports itself final, so
        /// the stack top ends as the last link. Example: A points to B and B to profile P; the
        /// stack holds A, B, P with P on top.
        /// </summary>
        public void fillSourcesPath(System.Collections.Generic.Stack<IToolkitSource> chain)
        {
            chain.Push(this);
            IToolkitSource chainEntry = this;
            while (!chainEntry.isFinalSource())
            {
                chainEntry = chainEntry.getNextSource();
                // A link already on the stack means a cycle. Example: A to B to A pushes A and B,
                // then meets A again; A's component field is cleared with a warning and the walk
                // stops with B on top.
                if (chain.Contains(chainEntry))
                {
                    SpriteToolkitReference instance = (SpriteToolkitReference)chainEntry;
                    if (instance != null)
                    {
                        Debug.LogWarning("The assignment of '" + instance.m_Component.gameObject.name + "' in the '" + instance.gameObject.name + "' adjustment field was undone because it creates a cyclic dependency between SpriteAdjustment Components.");
                        instance.m_Component = null;
                        return;
                    }
                    break;
                }
                chain.Push(chainEntry);
            }
        }

        public override void SourcePropertiesChanged(IToolkitSource props, bool updateDependencyChain)
        {
            // A null props is the notice a profile sends from OnDestroy, so the field of the
            // selected kind is cleared and the chain rebuilt.
            if (props == null)
            {
                switch (m_Source)
                {
                    case ToolkitSource.ToolkitComponent:
                        m_Component = null;
                        break;
                    case ToolkitSource.ProfileAsset:
                        ToolkitProfile = null;
                        break;
                }

                updateState(true);
                return;
            }

            // Skips notices whose source is this same object. Any other source triggers an update,
            // which rebuilds the chain only when the flag asks for it.
            if (this.GetInstanceID() != props.GetObject().GetInstanceID())
            {
                updateState(updateDependencyChain);
            }
            
        }

        /// <summary>
        /// A reference holds no settings of its own; when a chain ends at one, the default
        /// properties are applied.
        /// </summary>
        public override IToolkitProperties getProperties()
        {
            return DefaultToolkit.Default;
        }

        /// <summary>
        /// Drops the previous subscriptions first, then drains the given stack from the chain's end
        /// back to this component. Each link is recorded, and all but this one are subscribed.
        /// Passing the same method group again still matches in Contains and Remove, because
        /// delegates with the same target and method compare equal.
        /// </summary>
        private void RegisterToPropertiesSource(System.Collections.Generic.Stack<IToolkitSource> sourceChain)
        {
            UnRegisterFromAdjustments();
            while (sourceChain.Count > 0)
            {
                var source = sourceChain.Pop();
                lastPropertiesSourceChain.Push(source);
                if (source != null && source != (IToolkitSource)this)
                {
                    source.Subscribe(SourcePropertiesChanged);
                }
            }
        }

        private void UnRegisterFromAdjustments()
        {
            while (lastPropertiesSourceChain.Count > 0)
            {
                var source = lastPropertiesSourceChain.Pop();
                if (source != null)
                {
                    source.UnSubscribe(SourcePropertiesChanged);
                }
            }
        }
    }
}
