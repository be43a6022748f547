using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Represents a <c>story</c> in the document model.
	/// <para>
	/// Root stories are used to define the parts of a document together with the <see cref="DocumentTemplateBase.TemplateMergeSettings"/>.
	/// </para>
	/// <para>
	/// Child stories can be anchored at specific locations in composite elements using the <see cref="StoryElement"/>.
	/// </para>
	/// <para>
	/// Each story is uniquely identified within document using the <see cref="Identifier"/> property.
	/// </para>
	/// </summary>
	[ComVisible(true)]
	public class Story : ModelObject
	{
		#region Construction and destruction

		/// <summary>
		/// Creates a new instance of <see cref="Story"/> class.
		/// </summary>
		/// <param name="identifier">The uniquely identifies the story within document.</param>
		public Story(IStoryIdentifier identifier)
		{
			Identifier = identifier;
			Elements = new ElementCollection(this);
			ChildStories = new StoryCollection(this);
		}

		internal Story(StoryDataObject storyMdo) : base(storyMdo)
		{
			Identifier = storyMdo.GetIdentifier();

			Elements = new ElementCollection(this);
			// Elements and child stories are created from the data object and added in its stored
			// order.
			foreach (Element element in storyMdo.GetElements().Select(Element.Create))
			{
				Elements.Add(element);
			}

			ChildStories = new StoryCollection(this);
			foreach (Story childStory in storyMdo.GetChildStories().Select(s => new Story(s)))
			{
				ChildStories.Add(childStory);
			}
		}

		#endregion

		#region Public interface

		/// <summary>
		/// Gets the unique identifier of the story.
		/// </summary>
		public IStoryIdentifier Identifier { get; }

		/// <summary>
		/// Gets a collection of <see cref="Element"/>s in <see cref="Story"/>.
		/// </summary>
		public ElementCollection Elements { get; }

		/// <summary>
		/// Gets a parent story to the <see cref="Story"/>.
		/// </summary>
		public Story? ParentStory => ParentModelObject as Story;

		/// <summary>
		/// Gets a collection of <see cref="Story"/>s in <see cref="Story"/>.
		/// </summary>
		public StoryCollection ChildStories { get; }

		#endregion

		private StoryAnchorPosition _storyAnchorPosition;

		internal StoryAnchorPosition GetAnchorPosition()
		{
			return _storyAnchorPosition;
		}

		private void SetAnchorPosition(StoryAnchorPosition storyAnchorPosition)
		{
			_storyAnchorPosition = storyAnchorPosition;
		}

		/// <summary>
		/// Depth-first pre-order traversal: this story comes first, then each child subtree in
		/// collection order.
		/// </summary>
		internal IEnumerable<Story> EnumerateStoryTree()
		{
			yield return this;
			foreach (Story childStory in ChildStories)
			{
				foreach (Story gchildStory in childStory.EnumerateStoryTree())
				{
					yield return gchildStory;
				}
			}
		}

		/// <summary>
		/// Provides a test and retrieval of child <see cref="Element"/> in a specified order.
		/// </summary>
		/// <param name="elementId">The value of <see cref="Element.Id"/> property of the <see cref="Element"/>.</param>
		/// <param name="element">Returns the retrieved child <see cref="Element"/>.</param>
		public bool TryGetElement(string elementId, out Element? element)
		{
			// Ids are compared ordinally, so case matters. Descendants are searched in structural
			// order, and when an id occurs more than once the first match wins.
			Element? foundElement = Elements.GetDescendantElementsInStructuralOrder().FirstOrDefault(e => e.Id.Equals(elementId));
			if (foundElement != null)
			{
				element = foundElement;
				return true;
			}

			element = null;
			return false;
		}

		/// <summary>
		/// This story is searched first, then its descendants in pre-order; the first story that
		/// contains the id decides the result.
		/// </summary>
		public bool TryGetElementInThisOrDescendentStory(string elementId, out Element? element)
		{
			foreach (Story story in EnumerateStoryTree())
			{
				if (story.TryGetElement(elementId, out element))
					return true;
			}

			element = null;
			return false;
		}

		private protected override void OnAttach()
		{
			// Attachment invalidates the template's cached element lookups for this story.
			if (IsAttachedToTemplate)
			{
				OwnerTemplate.InvalidateElementsByModelObject(this);
			}

			base.OnAttach();
		}

		internal void UpdateAnchorPosition(StoryAnchorPosition storyAnchorPosition)
		{
			SetAnchorPosition(storyAnchorPosition);
		}

		/// <summary>
		/// Throws for root stories. Each anchor index except the last selects a composite element
		/// to descend into; the last is the position within that element's collection. For example,
		/// with indexes [2, 0] the result is element 2's Elements collection at position 0.
		/// </summary>
		internal (ElementCollection ElementCollection, int ElementIndex) GetElementLocation()
		{
			if (ParentStory == null)
				throw new Exception($"Property `{nameof(ParentStory)}` is undefined.");

			// An unanchored story reports position 0 of the first root story's elements rather
			// than a position within its parent.
			if (GetAnchorPosition() == StoryAnchorPosition.None)
				return (OwnerTemplate.Stories[0].Elements, 0);

			ElementCollection resElementCollection = ParentStory.Elements;
			int resIndex = -1;
			for (int i = 0; i < GetAnchorPosition().ElementStructureIndexes.Length; i++)
			{
				resIndex = GetAnchorPosition().ElementStructureIndexes[i];
				if (i == GetAnchorPosition().ElementStructureIndexes.Length - 1)
				{
					return (resElementCollection, resIndex);
				}
				resElementCollection = resElementCollection[resIndex] is CompositeElement compositeElement
					? compositeElement.Elements
					: throw new Exception($"Element with Id='{resElementCollection[resIndex].Id}' is not a {nameof(CompositeElement)}.");
			}
			// Reached only when the index list is empty.
			throw new Exception("The flow should not reach this line");
		}

		/// <summary>
		/// Returns a string that describes the story by its identifier.
		/// </summary>
		/// <returns>A string containing the story identifier.</returns>
		public override string ToString()
		{
			return $"Story Identifier: {Identifier}";
		}
	}
}
