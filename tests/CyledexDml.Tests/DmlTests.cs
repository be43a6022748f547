using System.Collections.Generic;
using System.Linq;
using Cyledex.Dml;
using Cyledex.Dml.Annotations;
using Xunit;

namespace CyledexDml.Tests
{
    [ContentProperty("Books")]
    public class Shelf : ManagedObject
    {
        public Shelf() { Books = new ManagedCollection<Book>(this); }

        public ManagedCollection<Book> Books { get; private set; }

        public Book Favorite { get; set; }

        public static readonly ManagedProperty<string> NoteProperty = RegisterAttachedProperty<Shelf, string>("Note");
    }

    public class Book : ManagedObject
    {
        public static readonly ManagedProperty<string> TitleProperty = RegisterProperty((Book o) => o.Title);

        public string Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly ManagedProperty<int> PagesProperty = RegisterProperty((Book o) => o.Pages);

        public int Pages
        {
            get { return GetValue(PagesProperty); }
            set { SetValue(PagesProperty, value); }
        }
    }

    public class Magazine : Book
    {
    }

    public class Pile : ManagedObject
    {
        public Book Top { get; set; }

        public List<Book> Books { get; } = new List<Book>();

        public Book[] Spares { get; set; } = new Book[0];
    }

    public class DmlTests
    {
        private const string Markup =
            "<Shelf xmlns='clr-namespace:CyledexDml.Tests; assembly=CyledexDml.Tests' xmlns:d='clr-namespace:Cyledex.Dml; assembly=CyledexDml' Favorite='{d:Reference second}'>" +
            "<Book Title='A'/><Book Name='second' Title='B'/></Shelf>";

        private static Shelf Read(string markup)
        {
            DeserializationResult result = new DmlDeserializer().Deserialize(markup);
            Assert.Empty(result.Errors);
            return (Shelf)result.Instance;
        }

        [Fact]
        public void ReadsAndWritesGraphWithCollectionAndReference()
        {
            Shelf shelf = Read(Markup);
            Assert.Equal(new[] { "A", "B" }, shelf.Books.Select(b => b.Title));
            Assert.Same(shelf.Books[1], shelf.Favorite);
            Assert.Same(shelf, shelf.Books[1].GetAncestorOrSelf<Shelf>());

            string written = new DmlSerializer().Serialize(shelf).ToString();
            Shelf copy = Read(written);
            Assert.Equal(new[] { "A", "B" }, copy.Books.Select(b => b.Title));
            Assert.Same(copy.Books[1], copy.Favorite);
        }

        [Fact]
        public void ReadsMixedContentInDocumentOrder()
        {
            Shelf shelf = Read("<Shelf xmlns='clr-namespace:CyledexDml.Tests; assembly=CyledexDml.Tests'><Book Title='A'/><Magazine Title='M'/>" +
                "<Shelf.Favorite><Book Title='F'/></Shelf.Favorite><Book Title='B'/></Shelf>");
            Assert.Equal(new[] { "A", "M", "B" }, shelf.Books.Select(b => b.Title));
            Assert.IsType<Magazine>(shelf.Books[1]);
            Assert.Equal("F", shelf.Favorite.Title);
        }

        [Fact]
        public void WritesAnObjectUsedAgainInACollection()
        {
            Book book = new Book { Title = "A" };
            Pile pile = new Pile { Top = book };
            pile.Books.Add(book);
            pile.Books.Add(book);

            DeserializationResult result = new DmlDeserializer().Deserialize(new DmlSerializer().Serialize(pile).ToString());
            Assert.Empty(result.Errors);
            Pile copy = (Pile)result.Instance;
            Assert.Equal("A", copy.Top.Title);
            Assert.Equal(new[] { "A", "A" }, copy.Books.Select(b => b.Title));
        }

        [Fact]
        public void ReadsBackAnArrayProperty()
        {
            Pile pile = new Pile { Spares = new[] { new Book { Title = "A" }, new Book { Title = "B" } } };

            DeserializationResult result = new DmlDeserializer().Deserialize(new DmlSerializer().Serialize(pile).ToString());
            Assert.Empty(result.Errors);
            Assert.Equal(new[] { "A", "B" }, ((Pile)result.Instance).Spares.Select(b => b.Title));
        }

        [Fact]
        public void ReadsAttachedPropertyWrittenAsPropertyElement()
        {
            Shelf shelf = Read("<Shelf xmlns='clr-namespace:CyledexDml.Tests; assembly=CyledexDml.Tests'><Book Title='A'><Shelf.Note>lent</Shelf.Note></Book></Shelf>");
            Assert.Equal("lent", shelf.Books[0].GetValue(Shelf.NoteProperty));
        }

        [Fact]
        public void ReportsUnknownElementAndInvalidValue()
        {
            DeserializationResult result = new DmlDeserializer().Deserialize(Markup.Replace("<Book Title='A'/>", "<Bok Title='A'/>").Replace("Title='B'", "Title='B' Pages='many'"));
            Assert.Equal(2, result.Errors.Count);
            Assert.All(result.Errors, e => Assert.Equal(Severity.Error, e.Severity));
            Assert.Contains("Bok", result.Errors[0].Message);
            Assert.Contains("many", result.Errors[1].Message);
            Assert.Equal("B", Assert.Single(((Shelf)result.Instance).Books).Title);
        }

        [Fact]
        public void ReportsUnknownMarkupExtensionProperty()
        {
            DeserializationResult result = new DmlDeserializer().Deserialize(Markup.Replace("{d:Reference second}", "{d:Reference second, Titel=B}"));
            Assert.Contains("Titel", Assert.Single(result.Errors).Message);
        }

        [Fact]
        public void ReportsNameGivenTwice()
        {
            DeserializationResult result = new DmlDeserializer().Deserialize(Markup.Replace("Title='A'", "Name='second' Title='A'"));
            Assert.Contains("second", Assert.Single(result.Errors).Message);
            Assert.Equal("A", ((Shelf)result.Instance).Favorite.Title);
        }
    }
}
