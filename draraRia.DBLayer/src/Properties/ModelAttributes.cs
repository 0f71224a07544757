using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using draraRia.DBLayer;

[assembly: EdmSchema]
[assembly: EdmRelationship("draraRiaModel", "Category_Categories1", "Categories", RelationshipMultiplicity.ZeroOrOne, typeof(Categories), "Categories1", RelationshipMultiplicity.Many, typeof(Categories))]
[assembly: EdmRelationship("draraRiaModel", "Entry_Attachments1", "Attachments", RelationshipMultiplicity.Many, typeof(Attachments), "Entries", RelationshipMultiplicity.Many, typeof(Entries))]
[assembly: EdmRelationship("draraRiaModel", "Entry_Categories1", "Categories", RelationshipMultiplicity.Many, typeof(Categories), "Entries", RelationshipMultiplicity.Many, typeof(Entries))]
[assembly: EdmRelationship("draraRiaModel", "Entry_Tags1", "Entries", RelationshipMultiplicity.Many, typeof(Entries), "Tags", RelationshipMultiplicity.Many, typeof(Tags))]
