using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.AX.Dynamics.Metadata.Model
{
   /// <summary>
   /// Represents a strongly typed list of models.
   /// </summary>
   public class DocModelCollection : List<DocModel>
   {
      public DocModelCollection()
      {
      }

      public DocModelCollection(IEnumerable<DocModel> models) : base(models)
      {
      }

      /// <summary>
      /// Gets the model at a specified zero-based position.
      /// </summary>
      /// <param name="index">The zero-based position.</param>
      /// <returns>The value of the specified model.</returns>
      /// <exception cref="IndexOutOfRangeException">Specified index is out of range of valid elements.</exception>
      /// <remarks>Empty collection is always considered out of range.</remarks>
      public DocModel GetByIndex(int index)
      {
         // An empty collection fails this check for every index, because Count is 0 and no index
         // is both at least 0 and below 0.
         if (index < 0 || index >= this.Count)
         {
            // For an empty collection the message gives the upper bound as -1.
            throw new IndexOutOfRangeException(
               $"The specified index {index} is out of range. Valid indices are between 0 and {this.Count - 1}.");
         }

         return base[index];
      }

      /// <summary>
      /// Finds the first model with a specified name.
      /// </summary>
      /// <param name="name">The name of the model.</param>
      /// <returns>The first model for the specified name, or <b>null</b> if not found.</returns>
      public DocModel GetByName(string name)
      {
         // A null, empty or whitespace-only name returns null at once and never reaches the
         // comparison.
         if (string.IsNullOrWhiteSpace(name))
         {
            return null;
         }

         // The match ignores case, so "Foundation" and "FOUNDATION" find the same model. When
         // names repeat, the first one in list order wins. A model whose Name is null throws here.
         return this.FirstOrDefault(model => model.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
      }
   }
}
