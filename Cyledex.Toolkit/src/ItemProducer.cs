/*
 * Validation rule for collection input elements that yields exactly one model node, the one
 * returned by the container's GetCollectionRules.
 */
using System.Collections.Generic;

internal sealed class ItemProducer : ValidationRuleBase<CollectionInputElement>
        {
            protected override IEnumerable<ModelNode<CollectionInputElement>> EnumerateElements(ElementContainer context)
            {
                yield return context.GetCollectionRules();
            }
        }
