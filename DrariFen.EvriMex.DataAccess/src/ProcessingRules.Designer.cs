#pragma warning disable 1591

namespace DrariFen.EvriMex.DataAccess {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    public partial class ProcessingRules : global::System.Data.DataSet {
        private ProcessingRuleDataTable tableProcessingRule;
        private PathDataTable tablePath;
        private ExceptionDataTable tableException;
        private FiltersDataTable tableFilters;
        private FileTypesDataTable tableFileTypes;
        private TypeDataTable tableType;
        private AttributesDataTable tableAttributes;
        private AttributeDataTable tableAttribute;
        private SizeRestrictionsDataTable tableSizeRestrictions;
        private SizeRestrictionDataTable tableSizeRestriction;
        private TagsDataTable tableTags;
        private TagDataTable tableTag;
        private RatingsDataTable tableRatings;
        private RatingDataTable tableRating;
        private RuleIDDataTable tableRuleID;
        private global::System.Data.DataRelation relationProcessingRule_Path;
        private global::System.Data.DataRelation relationProcessingRule_Exception;
        private global::System.Data.DataRelation relationProcessingRule_Filters;
        private global::System.Data.DataRelation relationFilters_FileTypes;
        private global::System.Data.DataRelation relationFileTypes_Type;
        private global::System.Data.DataRelation relationFilters_Attributes;
        private global::System.Data.DataRelation relationAttributes_Attribute;
        private global::System.Data.DataRelation relationFilters_SizeRestrictions;
        private global::System.Data.DataRelation relationSizeRestrictions_SizeRestriction;
        private global::System.Data.DataRelation relationFilters_Tags;
        private global::System.Data.DataRelation relationTags_Tag;
        private global::System.Data.DataRelation relationFilters_Ratings;
        private global::System.Data.DataRelation relationRatings_Rating;
        private global::System.Data.DataRelation relationProcessingRule_RuleID;

        public ProcessingRules() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }

        protected ProcessingRules(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            // The schema is the one built in code, so only the rows are read from the stream.
            this.InitClass();
            this.GetSerializationData(info, context);
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
        }

        public ProcessingRuleDataTable ProcessingRule { get { return this.tableProcessingRule; } }
        public PathDataTable Path { get { return this.tablePath; } }
        public ExceptionDataTable Exception { get { return this.tableException; } }
        public FiltersDataTable Filters { get { return this.tableFilters; } }
        public FileTypesDataTable FileTypes { get { return this.tableFileTypes; } }
        public TypeDataTable Type { get { return this.tableType; } }
        public AttributesDataTable Attributes { get { return this.tableAttributes; } }
        public AttributeDataTable Attribute { get { return this.tableAttribute; } }
        public SizeRestrictionsDataTable SizeRestrictions { get { return this.tableSizeRestrictions; } }
        public SizeRestrictionDataTable SizeRestriction { get { return this.tableSizeRestriction; } }
        public TagsDataTable Tags { get { return this.tableTags; } }
        public TagDataTable Tag { get { return this.tableTag; } }
        public RatingsDataTable Ratings { get { return this.tableRatings; } }
        public RatingDataTable Rating { get { return this.tableRating; } }
        public RuleIDDataTable RuleID { get { return this.tableRuleID; } }

        public override global::System.Data.DataSet Clone() {
            ProcessingRules cln = ((ProcessingRules)(base.Clone()));
            cln.InitVars();
            return cln;
        }

        internal void InitVars() {
            this.InitVars(true);
        }

        internal void InitVars(bool initTable) {
            this.tableProcessingRule = ((ProcessingRuleDataTable)(base.Tables["ProcessingRule"]));
            if (initTable && (this.tableProcessingRule != null)) this.tableProcessingRule.InitVars();
            this.tablePath = ((PathDataTable)(base.Tables["Path"]));
            if (initTable && (this.tablePath != null)) this.tablePath.InitVars();
            this.tableException = ((ExceptionDataTable)(base.Tables["Exception"]));
            if (initTable && (this.tableException != null)) this.tableException.InitVars();
            this.tableFilters = ((FiltersDataTable)(base.Tables["Filters"]));
            if (initTable && (this.tableFilters != null)) this.tableFilters.InitVars();
            this.tableFileTypes = ((FileTypesDataTable)(base.Tables["FileTypes"]));
            if (initTable && (this.tableFileTypes != null)) this.tableFileTypes.InitVars();
            this.tableType = ((TypeDataTable)(base.Tables["Type"]));
            if (initTable && (this.tableType != null)) this.tableType.InitVars();
            this.tableAttributes = ((AttributesDataTable)(base.Tables["Attributes"]));
            if (initTable && (this.tableAttributes != null)) this.tableAttributes.InitVars();
            this.tableAttribute = ((AttributeDataTable)(base.Tables["Attribute"]));
            if (initTable && (this.tableAttribute != null)) this.tableAttribute.InitVars();
            this.tableSizeRestrictions = ((SizeRestrictionsDataTable)(base.Tables["SizeRestrictions"]));
            if (initTable && (this.tableSizeRestrictions != null)) this.tableSizeRestrictions.InitVars();
            this.tableSizeRestriction = ((SizeRestrictionDataTable)(base.Tables["SizeRestriction"]));
            if (initTable && (this.tableSizeRestriction != null)) this.tableSizeRestriction.InitVars();
            this.tableTags = ((TagsDataTable)(base.Tables["Tags"]));
            if (initTable && (this.tableTags != null)) this.tableTags.InitVars();
            this.tableTag = ((TagDataTable)(base.Tables["Tag"]));
            if (initTable && (this.tableTag != null)) this.tableTag.InitVars();
            this.tableRatings = ((RatingsDataTable)(base.Tables["Ratings"]));
            if (initTable && (this.tableRatings != null)) this.tableRatings.InitVars();
            this.tableRating = ((RatingDataTable)(base.Tables["Rating"]));
            if (initTable && (this.tableRating != null)) this.tableRating.InitVars();
            this.tableRuleID = ((RuleIDDataTable)(base.Tables["RuleID"]));
            if (initTable && (this.tableRuleID != null)) this.tableRuleID.InitVars();
            this.relationProcessingRule_Path = this.Relations["ProcessingRule_Path"];
            this.relationProcessingRule_Exception = this.Relations["ProcessingRule_Exception"];
            this.relationProcessingRule_Filters = this.Relations["ProcessingRule_Filters"];
            this.relationFilters_FileTypes = this.Relations["Filters_FileTypes"];
            this.relationFileTypes_Type = this.Relations["FileTypes_Type"];
            this.relationFilters_Attributes = this.Relations["Filters_Attributes"];
            this.relationAttributes_Attribute = this.Relations["Attributes_Attribute"];
            this.relationFilters_SizeRestrictions = this.Relations["Filters_SizeRestrictions"];
            this.relationSizeRestrictions_SizeRestriction = this.Relations["SizeRestrictions_SizeRestriction"];
            this.relationFilters_Tags = this.Relations["Filters_Tags"];
            this.relationTags_Tag = this.Relations["Tags_Tag"];
            this.relationFilters_Ratings = this.Relations["Filters_Ratings"];
            this.relationRatings_Rating = this.Relations["Ratings_Rating"];
            this.relationProcessingRule_RuleID = this.Relations["ProcessingRule_RuleID"];
        }

        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void InitClass() {
            this.DataSetName = "ProcessingRules";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/ProcessingRules.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableProcessingRule = new ProcessingRuleDataTable();
            base.Tables.Add(this.tableProcessingRule);
            this.tablePath = new PathDataTable();
            base.Tables.Add(this.tablePath);
            this.tableException = new ExceptionDataTable();
            base.Tables.Add(this.tableException);
            this.tableFilters = new FiltersDataTable();
            base.Tables.Add(this.tableFilters);
            this.tableFileTypes = new FileTypesDataTable();
            base.Tables.Add(this.tableFileTypes);
            this.tableType = new TypeDataTable();
            base.Tables.Add(this.tableType);
            this.tableAttributes = new AttributesDataTable();
            base.Tables.Add(this.tableAttributes);
            this.tableAttribute = new AttributeDataTable();
            base.Tables.Add(this.tableAttribute);
            this.tableSizeRestrictions = new SizeRestrictionsDataTable();
            base.Tables.Add(this.tableSizeRestrictions);
            this.tableSizeRestriction = new SizeRestrictionDataTable();
            base.Tables.Add(this.tableSizeRestriction);
            this.tableTags = new TagsDataTable();
            base.Tables.Add(this.tableTags);
            this.tableTag = new TagDataTable();
            base.Tables.Add(this.tableTag);
            this.tableRatings = new RatingsDataTable();
            base.Tables.Add(this.tableRatings);
            this.tableRating = new RatingDataTable();
            base.Tables.Add(this.tableRating);
            this.tableRuleID = new RuleIDDataTable();
            base.Tables.Add(this.tableRuleID);
            global::System.Data.ForeignKeyConstraint fkc;
            fkc = new global::System.Data.ForeignKeyConstraint("ProcessingRule_Path", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tablePath.ProcessingRule_IdColumn});
            this.tablePath.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ProcessingRule_Exception", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableException.ProcessingRule_IdColumn});
            this.tableException.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ProcessingRule_Filters", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFilters.ProcessingRule_IdColumn});
            this.tableFilters.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Filters_FileTypes", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFileTypes.Filters_IdColumn});
            this.tableFileTypes.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("FileTypes_Type", new global::System.Data.DataColumn[] {
                        this.tableFileTypes.FileTypes_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableType.FileTypes_IdColumn});
            this.tableType.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Filters_Attributes", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttributes.Filters_IdColumn});
            this.tableAttributes.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Attributes_Attribute", new global::System.Data.DataColumn[] {
                        this.tableAttributes.Attributes_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttribute.Attributes_IdColumn});
            this.tableAttribute.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Filters_SizeRestrictions", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSizeRestrictions.Filters_IdColumn});
            this.tableSizeRestrictions.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("SizeRestrictions_SizeRestriction", new global::System.Data.DataColumn[] {
                        this.tableSizeRestrictions.SizeRestrictions_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSizeRestriction.SizeRestrictions_IdColumn});
            this.tableSizeRestriction.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Filters_Tags", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableTags.Filters_IdColumn});
            this.tableTags.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Tags_Tag", new global::System.Data.DataColumn[] {
                        this.tableTags.Tag_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableTag.Tag_IdColumn});
            this.tableTag.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Filters_Ratings", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableRatings.Filters_IdColumn});
            this.tableRatings.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("Ratings_Rating", new global::System.Data.DataColumn[] {
                        this.tableRatings.Rating_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableRating.Rating_IdColumn});
            this.tableRating.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            fkc = new global::System.Data.ForeignKeyConstraint("ProcessingRule_RuleID", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableRuleID.ProcessingRule_IdColumn});
            this.tableRuleID.Constraints.Add(fkc);
            fkc.AcceptRejectRule = global::System.Data.AcceptRejectRule.None;
            fkc.DeleteRule = global::System.Data.Rule.Cascade;
            fkc.UpdateRule = global::System.Data.Rule.Cascade;
            this.relationProcessingRule_Path = new global::System.Data.DataRelation("ProcessingRule_Path", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tablePath.ProcessingRule_IdColumn}, false);
            this.relationProcessingRule_Path.Nested=true;
            this.Relations.Add(this.relationProcessingRule_Path);
            this.relationProcessingRule_Exception = new global::System.Data.DataRelation("ProcessingRule_Exception", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableException.ProcessingRule_IdColumn}, false);
            this.relationProcessingRule_Exception.Nested=true;
            this.Relations.Add(this.relationProcessingRule_Exception);
            this.relationProcessingRule_Filters = new global::System.Data.DataRelation("ProcessingRule_Filters", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFilters.ProcessingRule_IdColumn}, false);
            this.relationProcessingRule_Filters.Nested=true;
            this.Relations.Add(this.relationProcessingRule_Filters);
            this.relationFilters_FileTypes = new global::System.Data.DataRelation("Filters_FileTypes", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFileTypes.Filters_IdColumn}, false);
            this.relationFilters_FileTypes.Nested=true;
            this.Relations.Add(this.relationFilters_FileTypes);
            this.relationFileTypes_Type = new global::System.Data.DataRelation("FileTypes_Type", new global::System.Data.DataColumn[] {
                        this.tableFileTypes.FileTypes_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableType.FileTypes_IdColumn}, false);
            this.relationFileTypes_Type.Nested=true;
            this.Relations.Add(this.relationFileTypes_Type);
            this.relationFilters_Attributes = new global::System.Data.DataRelation("Filters_Attributes", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttributes.Filters_IdColumn}, false);
            this.relationFilters_Attributes.Nested=true;
            this.Relations.Add(this.relationFilters_Attributes);
            this.relationAttributes_Attribute = new global::System.Data.DataRelation("Attributes_Attribute", new global::System.Data.DataColumn[] {
                        this.tableAttributes.Attributes_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttribute.Attributes_IdColumn}, false);
            this.relationAttributes_Attribute.Nested=true;
            this.Relations.Add(this.relationAttributes_Attribute);
            this.relationFilters_SizeRestrictions = new global::System.Data.DataRelation("Filters_SizeRestrictions", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSizeRestrictions.Filters_IdColumn}, false);
            this.relationFilters_SizeRestrictions.Nested=true;
            this.Relations.Add(this.relationFilters_SizeRestrictions);
            this.relationSizeRestrictions_SizeRestriction = new global::System.Data.DataRelation("SizeRestrictions_SizeRestriction", new global::System.Data.DataColumn[] {
                        this.tableSizeRestrictions.SizeRestrictions_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableSizeRestriction.SizeRestrictions_IdColumn}, false);
            this.relationSizeRestrictions_SizeRestriction.Nested=true;
            this.Relations.Add(this.relationSizeRestrictions_SizeRestriction);
            this.relationFilters_Tags = new global::System.Data.DataRelation("Filters_Tags", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableTags.Filters_IdColumn}, false);
            this.relationFilters_Tags.Nested=true;
            this.Relations.Add(this.relationFilters_Tags);
            this.relationTags_Tag = new global::System.Data.DataRelation("Tags_Tag", new global::System.Data.DataColumn[] {
                        this.tableTags.Tag_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableTag.Tag_IdColumn}, false);
            this.relationTags_Tag.Nested=true;
            this.Relations.Add(this.relationTags_Tag);
            this.relationFilters_Ratings = new global::System.Data.DataRelation("Filters_Ratings", new global::System.Data.DataColumn[] {
                        this.tableFilters.Filters_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableRatings.Filters_IdColumn}, false);
            this.relationFilters_Ratings.Nested=true;
            this.Relations.Add(this.relationFilters_Ratings);
            this.relationRatings_Rating = new global::System.Data.DataRelation("Ratings_Rating", new global::System.Data.DataColumn[] {
                        this.tableRatings.Rating_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableRating.Rating_IdColumn}, false);
            this.relationRatings_Rating.Nested=true;
            this.Relations.Add(this.relationRatings_Rating);
            this.relationProcessingRule_RuleID = new global::System.Data.DataRelation("ProcessingRule_RuleID", new global::System.Data.DataColumn[] {
                        this.tableProcessingRule.ProcessingRule_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableRuleID.ProcessingRule_IdColumn}, false);
            this.relationProcessingRule_RuleID.Nested=true;
            this.Relations.Add(this.relationProcessingRule_RuleID);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeProcessingRule() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializePath() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeException() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeFilters() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeFileTypes() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeType() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeAttributes() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeAttribute() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeSizeRestrictions() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeSizeRestriction() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeTags() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeTag() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeRatings() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeRating() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private bool ShouldSerializeRuleID() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCode()]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            ProcessingRules ds = new ProcessingRules();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (xs.Contains(dsSchema.TargetNamespace)) {
                global::System.IO.MemoryStream s1 = new global::System.IO.MemoryStream();
                global::System.IO.MemoryStream s2 = new global::System.IO.MemoryStream();
                try {
                    global::System.Xml.Schema.XmlSchema schema = null;
                    dsSchema.Write(s1);
                    for (global::System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                        schema = ((global::System.Xml.Schema.XmlSchema)(schemas.Current));
                        s2.SetLength(0);
                        schema.Write(s2);
                        if ((s1.Length == s2.Length)) {
                            s1.Position = 0;
                            s2.Position = 0;
                            for (; ((s1.Position != s1.Length) 
                                        && (s1.ReadByte() == s2.ReadByte())); ) {
                                ;
                            }
                            if ((s1.Position == s1.Length)) {
                                return type;
                            }
                        }
                    }
                }
                finally {
                    if ((s1 != null)) {
                        s1.Close();
                    }
                    if ((s2 != null)) {
                        s2.Close();
                    }
                }
            }
            xs.Add(dsSchema);
            return type;
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class ProcessingRuleDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnID;
            
            private global::System.Data.DataColumn columnEnabled;
            
            private global::System.Data.DataColumn columnHidden;
            
            private global::System.Data.DataColumn columnRuleType;

            private global::System.Data.DataColumn columnDescription;

            private global::System.Data.DataColumn columnAction;
            
            private global::System.Data.DataColumn columnProviderID;
            
            private global::System.Data.DataColumn columnApplicationID;
            
            private global::System.Data.DataColumn columnProcessingRule_Id;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ProcessingRuleDataTable() {
                this.TableName = "ProcessingRule";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            internal ProcessingRuleDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            protected ProcessingRuleDataTable(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn IDColumn {
                get {
                    return this.columnID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn EnabledColumn {
                get {
                    return this.columnEnabled;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn HiddenColumn {
                get {
                    return this.columnHidden;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn RuleTypeColumn {
                get {
                    return this.columnRuleType;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn DescriptionColumn {
                get {
                    return this.columnDescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn ActionColumn {
                get {
                    return this.columnAction;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn ProviderIDColumn {
                get {
                    return this.columnProviderID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn ApplicationIDColumn {
                get {
                    return this.columnApplicationID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public global::System.Data.DataColumn ProcessingRule_IdColumn {
                get {
                    return this.columnProcessingRule_Id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ProcessingRuleRow this[int index] {
                get {
                    return ((ProcessingRuleRow)(this.Rows[index]));
                }
            }
            
            public event ProcessingRuleRowChangeEventHandler ProcessingRuleRowChanging;

            public event ProcessingRuleRowChangeEventHandler ProcessingRuleRowChanged;

            public event ProcessingRuleRowChangeEventHandler ProcessingRuleRowDeleting;

            public event ProcessingRuleRowChangeEventHandler ProcessingRuleRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCode()]
            public void AddProcessingRuleRow(ProcessingRuleRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCode()]
            public ProcessingRuleRow AddProcessingRuleRow(string ID, bool Enabled, bool Hidden, string RuleType, string Description, string Action, string ProviderID, string ApplicationID) {
                ProcessingRuleRow rowProcessingRuleRow = ((ProcessingRuleRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        ID,
                        Enabled,
                        Hidden,
                        RuleType,
                        Description,
                        Action,
                        ProviderID,
                        ApplicationID,
                        null};
                rowProcessingRuleRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowProcessingRuleRow);
                return rowProcessingRuleRow;
            }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public ProcessingRuleRow NewProcessingRuleRow() {
                return ((ProcessingRuleRow)(this.NewRow()));
            }

            public void RemoveProcessingRuleRow(ProcessingRuleRow row) {
                this.Rows.Remove(row);
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new ProcessingRuleDataTable();
            }

            internal void InitVars() {
                this.columnID = base.Columns["ID"];
                this.columnEnabled = base.Columns["Enabled"];
                this.columnHidden = base.Columns["Hidden"];
                this.columnRuleType = base.Columns["RuleType"];
                this.columnDescription = base.Columns["Description"];
                this.columnAction = base.Columns["Action"];
                this.columnProviderID = base.Columns["ProviderID"];
                this.columnApplicationID = base.Columns["ApplicationID"];
                this.columnProcessingRule_Id = base.Columns["ProcessingRule_Id"];
            }

            private void InitClass() {
                this.columnID = new global::System.Data.DataColumn("ID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnEnabled = new global::System.Data.DataColumn("Enabled", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnEnabled);
                this.columnHidden = new global::System.Data.DataColumn("Hidden", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHidden);
                this.columnRuleType = new global::System.Data.DataColumn("RuleType", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRuleType);
                this.columnDescription = new global::System.Data.DataColumn("Description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDescription);
                this.columnAction = new global::System.Data.DataColumn("Action", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnAction);
                this.columnProviderID = new global::System.Data.DataColumn("ProviderID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnProviderID);
                this.columnApplicationID = new global::System.Data.DataColumn("ApplicationID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnApplicationID);
                this.columnProcessingRule_Id = new global::System.Data.DataColumn("ProcessingRule_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnProcessingRule_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnProcessingRule_Id}, true));
                this.columnProcessingRule_Id.AutoIncrement = true;
                this.columnProcessingRule_Id.AllowDBNull = false;
                this.columnProcessingRule_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ProcessingRuleRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ProcessingRuleRow);
            }

            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.ProcessingRuleRowChanged != null)) {
                    this.ProcessingRuleRowChanged(this, new ProcessingRuleRowChangeEvent(((ProcessingRuleRow)(e.Row)), e.Action));
                }
            }

            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.ProcessingRuleRowChanging != null)) {
                    this.ProcessingRuleRowChanging(this, new ProcessingRuleRowChangeEvent(((ProcessingRuleRow)(e.Row)), e.Action));
                }
            }

            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.ProcessingRuleRowDeleted != null)) {
                    this.ProcessingRuleRowDeleted(this, new ProcessingRuleRowChangeEvent(((ProcessingRuleRow)(e.Row)), e.Action));
                }
            }

            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.ProcessingRuleRowDeleting != null)) {
                    this.ProcessingRuleRowDeleting(this, new ProcessingRuleRowChangeEvent(((ProcessingRuleRow)(e.Row)), e.Action));
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class PathDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnsubfolders;
            private global::System.Data.DataColumn columnPath_text;
            private global::System.Data.DataColumn columncreate;
            private global::System.Data.DataColumn columnchange;
            private global::System.Data.DataColumn columnrename;
            private global::System.Data.DataColumn columndelete;
            private global::System.Data.DataColumn columnProcessingRule_Id;

            public PathDataTable() {
                this.TableName = "Path";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn subfoldersColumn { get { return this.columnsubfolders; } }
            public global::System.Data.DataColumn Path_textColumn { get { return this.columnPath_text; } }
            public global::System.Data.DataColumn createColumn { get { return this.columncreate; } }
            public global::System.Data.DataColumn changeColumn { get { return this.columnchange; } }
            public global::System.Data.DataColumn renameColumn { get { return this.columnrename; } }
            public global::System.Data.DataColumn deleteColumn { get { return this.columndelete; } }
            public global::System.Data.DataColumn ProcessingRule_IdColumn { get { return this.columnProcessingRule_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public PathRow this[int index] { get { return ((PathRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public PathRow AddPathRow(bool subfolders, string Path_text, bool create, bool change, bool rename, bool delete, ProcessingRuleRow parentProcessingRuleRowByProcessingRule_Path) {
                PathRow rowPathRow = ((PathRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {subfolders, Path_text, create, change, rename, delete, null};
                if ((parentProcessingRuleRowByProcessingRule_Path != null)) {
                    columnValuesArray[6] = parentProcessingRuleRowByProcessingRule_Path[8];
                }
                rowPathRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowPathRow);
                return rowPathRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new PathDataTable();
            }

            internal void InitVars() {
                this.columnsubfolders = base.Columns["subfolders"];
                this.columnPath_text = base.Columns["Path_text"];
                this.columncreate = base.Columns["create"];
                this.columnchange = base.Columns["change"];
                this.columnrename = base.Columns["rename"];
                this.columndelete = base.Columns["delete"];
                this.columnProcessingRule_Id = base.Columns["ProcessingRule_Id"];
            }

            private void InitClass() {
                this.columnsubfolders = new global::System.Data.DataColumn("subfolders", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnsubfolders);
                this.columnPath_text = new global::System.Data.DataColumn("Path_text", typeof(string), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnPath_text);
                this.columncreate = new global::System.Data.DataColumn("create", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columncreate);
                this.columnchange = new global::System.Data.DataColumn("change", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnchange);
                this.columnrename = new global::System.Data.DataColumn("rename", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnrename);
                this.columndelete = new global::System.Data.DataColumn("delete", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columndelete);
                this.columnProcessingRule_Id = new global::System.Data.DataColumn("ProcessingRule_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnProcessingRule_Id);
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new PathRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(PathRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class ExceptionDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnException_Column;
            private global::System.Data.DataColumn columnProcessingRule_Id;

            public ExceptionDataTable() {
                this.TableName = "Exception";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Exception_ColumnColumn { get { return this.columnException_Column; } }
            public global::System.Data.DataColumn ProcessingRule_IdColumn { get { return this.columnProcessingRule_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public ExceptionRow this[int index] { get { return ((ExceptionRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public ExceptionRow AddExceptionRow(string Exception_Column, ProcessingRuleRow parentProcessingRuleRowByProcessingRule_Exception) {
                ExceptionRow rowExceptionRow = ((ExceptionRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {Exception_Column, null};
                if ((parentProcessingRuleRowByProcessingRule_Exception != null)) {
                    columnValuesArray[1] = parentProcessingRuleRowByProcessingRule_Exception[8];
                }
                rowExceptionRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowExceptionRow);
                return rowExceptionRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new ExceptionDataTable();
            }

            internal void InitVars() {
                this.columnException_Column = base.Columns["Exception_Column"];
                this.columnProcessingRule_Id = base.Columns["ProcessingRule_Id"];
            }

            private void InitClass() {
                this.columnException_Column = new global::System.Data.DataColumn("Exception_Column", typeof(string), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnException_Column);
                this.columnProcessingRule_Id = new global::System.Data.DataColumn("ProcessingRule_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnProcessingRule_Id);
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ExceptionRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ExceptionRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class FiltersDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnFilters_Id;
            private global::System.Data.DataColumn columnProcessingRule_Id;

            public FiltersDataTable() {
                this.TableName = "Filters";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Filters_IdColumn { get { return this.columnFilters_Id; } }
            public global::System.Data.DataColumn ProcessingRule_IdColumn { get { return this.columnProcessingRule_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public FiltersRow this[int index] { get { return ((FiltersRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public FiltersRow AddFiltersRow(ProcessingRuleRow parentProcessingRuleRowByProcessingRule_Filters) {
                FiltersRow rowFiltersRow = ((FiltersRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentProcessingRuleRowByProcessingRule_Filters != null)) {
                    columnValuesArray[1] = parentProcessingRuleRowByProcessingRule_Filters[8];
                }
                rowFiltersRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowFiltersRow);
                return rowFiltersRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new FiltersDataTable();
            }

            internal void InitVars() {
                this.columnFilters_Id = base.Columns["Filters_Id"];
                this.columnProcessingRule_Id = base.Columns["ProcessingRule_Id"];
            }

            private void InitClass() {
                this.columnFilters_Id = new global::System.Data.DataColumn("Filters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFilters_Id);
                this.columnProcessingRule_Id = new global::System.Data.DataColumn("ProcessingRule_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnProcessingRule_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnFilters_Id}, true));
                this.columnFilters_Id.AutoIncrement = true;
                this.columnFilters_Id.AllowDBNull = false;
                this.columnFilters_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new FiltersRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(FiltersRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class FileTypesDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnFileTypes_Id;
            private global::System.Data.DataColumn columnFilters_Id;

            public FileTypesDataTable() {
                this.TableName = "FileTypes";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn FileTypes_IdColumn { get { return this.columnFileTypes_Id; } }
            public global::System.Data.DataColumn Filters_IdColumn { get { return this.columnFilters_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public FileTypesRow this[int index] { get { return ((FileTypesRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public FileTypesRow AddFileTypesRow(FiltersRow parentFiltersRowByFilters_FileTypes) {
                FileTypesRow rowFileTypesRow = ((FileTypesRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentFiltersRowByFilters_FileTypes != null)) {
                    columnValuesArray[1] = parentFiltersRowByFilters_FileTypes[0];
                }
                rowFileTypesRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowFileTypesRow);
                return rowFileTypesRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new FileTypesDataTable();
            }

            internal void InitVars() {
                this.columnFileTypes_Id = base.Columns["FileTypes_Id"];
                this.columnFilters_Id = base.Columns["Filters_Id"];
            }

            private void InitClass() {
                this.columnFileTypes_Id = new global::System.Data.DataColumn("FileTypes_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFileTypes_Id);
                this.columnFilters_Id = new global::System.Data.DataColumn("Filters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFilters_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnFileTypes_Id}, true));
                this.columnFileTypes_Id.AutoIncrement = true;
                this.columnFileTypes_Id.AllowDBNull = false;
                this.columnFileTypes_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new FileTypesRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(FileTypesRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class TypeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnPrimary;
            private global::System.Data.DataColumn columnInternal;
            private global::System.Data.DataColumn columnType_text;
            private global::System.Data.DataColumn columnFileTypes_Id;

            public TypeDataTable() {
                this.TableName = "Type";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn PrimaryColumn { get { return this.columnPrimary; } }
            public global::System.Data.DataColumn InternalColumn { get { return this.columnInternal; } }
            public global::System.Data.DataColumn Type_textColumn { get { return this.columnType_text; } }
            public global::System.Data.DataColumn FileTypes_IdColumn { get { return this.columnFileTypes_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public TypeRow this[int index] { get { return ((TypeRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public TypeRow AddTypeRow(bool Primary, bool Internal, string Type_text, FileTypesRow parentFileTypesRowByFileTypes_Type) {
                TypeRow rowTypeRow = ((TypeRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {Primary, Internal, Type_text, null};
                if ((parentFileTypesRowByFileTypes_Type != null)) {
                    columnValuesArray[3] = parentFileTypesRowByFileTypes_Type[0];
                }
                rowTypeRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowTypeRow);
                return rowTypeRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new TypeDataTable();
            }

            internal void InitVars() {
                this.columnPrimary = base.Columns["Primary"];
                this.columnInternal = base.Columns["Internal"];
                this.columnType_text = base.Columns["Type_text"];
                this.columnFileTypes_Id = base.Columns["FileTypes_Id"];
            }

            private void InitClass() {
                this.columnPrimary = new global::System.Data.DataColumn("Primary", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnPrimary);
                this.columnInternal = new global::System.Data.DataColumn("Internal", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnInternal);
                this.columnType_text = new global::System.Data.DataColumn("Type_text", typeof(string), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnType_text);
                this.columnFileTypes_Id = new global::System.Data.DataColumn("FileTypes_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFileTypes_Id);
                this.columnType_text.AllowDBNull = false;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TypeRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(TypeRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class AttributesDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnAttributes_Id;
            private global::System.Data.DataColumn columnFilters_Id;

            public AttributesDataTable() {
                this.TableName = "Attributes";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Attributes_IdColumn { get { return this.columnAttributes_Id; } }
            public global::System.Data.DataColumn Filters_IdColumn { get { return this.columnFilters_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public AttributesRow this[int index] { get { return ((AttributesRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public AttributesRow AddAttributesRow(FiltersRow parentFiltersRowByFilters_Attributes) {
                AttributesRow rowAttributesRow = ((AttributesRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentFiltersRowByFilters_Attributes != null)) {
                    columnValuesArray[1] = parentFiltersRowByFilters_Attributes[0];
                }
                rowAttributesRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowAttributesRow);
                return rowAttributesRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new AttributesDataTable();
            }

            internal void InitVars() {
                this.columnAttributes_Id = base.Columns["Attributes_Id"];
                this.columnFilters_Id = base.Columns["Filters_Id"];
            }

            private void InitClass() {
                this.columnAttributes_Id = new global::System.Data.DataColumn("Attributes_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnAttributes_Id);
                this.columnFilters_Id = new global::System.Data.DataColumn("Filters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFilters_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnAttributes_Id}, true));
                this.columnAttributes_Id.AutoIncrement = true;
                this.columnAttributes_Id.AllowDBNull = false;
                this.columnAttributes_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new AttributesRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(AttributesRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class AttributeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnHasAttribute;
            private global::System.Data.DataColumn columnAttribute_text;
            private global::System.Data.DataColumn columnAttributes_Id;

            public AttributeDataTable() {
                this.TableName = "Attribute";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn HasAttributeColumn { get { return this.columnHasAttribute; } }
            public global::System.Data.DataColumn Attribute_textColumn { get { return this.columnAttribute_text; } }
            public global::System.Data.DataColumn Attributes_IdColumn { get { return this.columnAttributes_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public AttributeRow this[int index] { get { return ((AttributeRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public AttributeRow AddAttributeRow(bool HasAttribute, string Attribute_text, AttributesRow parentAttributesRowByAttributes_Attribute) {
                AttributeRow rowAttributeRow = ((AttributeRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {HasAttribute, Attribute_text, null};
                if ((parentAttributesRowByAttributes_Attribute != null)) {
                    columnValuesArray[2] = parentAttributesRowByAttributes_Attribute[0];
                }
                rowAttributeRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowAttributeRow);
                return rowAttributeRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new AttributeDataTable();
            }

            internal void InitVars() {
                this.columnHasAttribute = base.Columns["HasAttribute"];
                this.columnAttribute_text = base.Columns["Attribute_text"];
                this.columnAttributes_Id = base.Columns["Attributes_Id"];
            }

            private void InitClass() {
                this.columnHasAttribute = new global::System.Data.DataColumn("HasAttribute", typeof(bool), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnHasAttribute);
                this.columnAttribute_text = new global::System.Data.DataColumn("Attribute_text", typeof(string), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnAttribute_text);
                this.columnAttributes_Id = new global::System.Data.DataColumn("Attributes_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnAttributes_Id);
                this.columnAttribute_text.AllowDBNull = false;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new AttributeRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(AttributeRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class SizeRestrictionsDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnSizeRestrictions_Id;
            private global::System.Data.DataColumn columnFilters_Id;

            public SizeRestrictionsDataTable() {
                this.TableName = "SizeRestrictions";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn SizeRestrictions_IdColumn { get { return this.columnSizeRestrictions_Id; } }
            public global::System.Data.DataColumn Filters_IdColumn { get { return this.columnFilters_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public SizeRestrictionsRow this[int index] { get { return ((SizeRestrictionsRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public SizeRestrictionsRow AddSizeRestrictionsRow(FiltersRow parentFiltersRowByFilters_SizeRestrictions) {
                SizeRestrictionsRow rowSizeRestrictionsRow = ((SizeRestrictionsRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentFiltersRowByFilters_SizeRestrictions != null)) {
                    columnValuesArray[1] = parentFiltersRowByFilters_SizeRestrictions[0];
                }
                rowSizeRestrictionsRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowSizeRestrictionsRow);
                return rowSizeRestrictionsRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new SizeRestrictionsDataTable();
            }

            internal void InitVars() {
                this.columnSizeRestrictions_Id = base.Columns["SizeRestrictions_Id"];
                this.columnFilters_Id = base.Columns["Filters_Id"];
            }

            private void InitClass() {
                this.columnSizeRestrictions_Id = new global::System.Data.DataColumn("SizeRestrictions_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnSizeRestrictions_Id);
                this.columnFilters_Id = new global::System.Data.DataColumn("Filters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFilters_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnSizeRestrictions_Id}, true));
                this.columnSizeRestrictions_Id.AutoIncrement = true;
                this.columnSizeRestrictions_Id.AllowDBNull = false;
                this.columnSizeRestrictions_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new SizeRestrictionsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(SizeRestrictionsRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class SizeRestrictionDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnOperator;
            private global::System.Data.DataColumn columnSizeRestriction_text;
            private global::System.Data.DataColumn columnSizeRestrictions_Id;

            public SizeRestrictionDataTable() {
                this.TableName = "SizeRestriction";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn OperatorColumn { get { return this.columnOperator; } }
            public global::System.Data.DataColumn SizeRestriction_textColumn { get { return this.columnSizeRestriction_text; } }
            public global::System.Data.DataColumn SizeRestrictions_IdColumn { get { return this.columnSizeRestrictions_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public SizeRestrictionRow this[int index] { get { return ((SizeRestrictionRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public SizeRestrictionRow AddSizeRestrictionRow(string Operator, long SizeRestriction_text, SizeRestrictionsRow parentSizeRestrictionsRowBySizeRestrictions_SizeRestriction) {
                SizeRestrictionRow rowSizeRestrictionRow = ((SizeRestrictionRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {Operator, SizeRestriction_text, null};
                if ((parentSizeRestrictionsRowBySizeRestrictions_SizeRestriction != null)) {
                    columnValuesArray[2] = parentSizeRestrictionsRowBySizeRestrictions_SizeRestriction[0];
                }
                rowSizeRestrictionRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowSizeRestrictionRow);
                return rowSizeRestrictionRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new SizeRestrictionDataTable();
            }

            internal void InitVars() {
                this.columnOperator = base.Columns["Operator"];
                this.columnSizeRestriction_text = base.Columns["SizeRestriction_text"];
                this.columnSizeRestrictions_Id = base.Columns["SizeRestrictions_Id"];
            }

            private void InitClass() {
                this.columnOperator = new global::System.Data.DataColumn("Operator", typeof(string), null, global::System.Data.MappingType.Attribute);
                base.Columns.Add(this.columnOperator);
                this.columnSizeRestriction_text = new global::System.Data.DataColumn("SizeRestriction_text", typeof(long), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnSizeRestriction_text);
                this.columnSizeRestrictions_Id = new global::System.Data.DataColumn("SizeRestrictions_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnSizeRestrictions_Id);
                this.columnSizeRestriction_text.AllowDBNull = false;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new SizeRestrictionRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(SizeRestrictionRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class TagsDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnTag_Id;
            private global::System.Data.DataColumn columnFilters_Id;

            public TagsDataTable() {
                this.TableName = "Tags";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Tag_IdColumn { get { return this.columnTag_Id; } }
            public global::System.Data.DataColumn Filters_IdColumn { get { return this.columnFilters_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public TagsRow this[int index] { get { return ((TagsRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public TagsRow AddTagsRow(FiltersRow parentFiltersRowByFilters_Tags) {
                TagsRow rowTagsRow = ((TagsRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentFiltersRowByFilters_Tags != null)) {
                    columnValuesArray[1] = parentFiltersRowByFilters_Tags[0];
                }
                rowTagsRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowTagsRow);
                return rowTagsRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new TagsDataTable();
            }

            internal void InitVars() {
                this.columnTag_Id = base.Columns["Tag_Id"];
                this.columnFilters_Id = base.Columns["Filters_Id"];
            }

            private void InitClass() {
                this.columnTag_Id = new global::System.Data.DataColumn("Tag_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnTag_Id);
                this.columnFilters_Id = new global::System.Data.DataColumn("Filters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFilters_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnTag_Id}, true));
                this.columnTag_Id.AutoIncrement = true;
                this.columnTag_Id.AllowDBNull = false;
                this.columnTag_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TagsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(TagsRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class TagDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnTag_Id;
            private global::System.Data.DataColumn columnTag_text;

            public TagDataTable() {
                this.TableName = "Tag";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Tag_IdColumn { get { return this.columnTag_Id; } }
            public global::System.Data.DataColumn Tag_textColumn { get { return this.columnTag_text; } }
            public int Count { get { return this.Rows.Count; } }
            public TagRow this[int index] { get { return ((TagRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public TagRow AddTagRow(TagsRow parentTagsRowByTags_Tag, string Tag_text) {
                TagRow rowTagRow = ((TagRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, Tag_text};
                if ((parentTagsRowByTags_Tag != null)) {
                    columnValuesArray[0] = parentTagsRowByTags_Tag[0];
                }
                rowTagRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowTagRow);
                return rowTagRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new TagDataTable();
            }

            internal void InitVars() {
                this.columnTag_Id = base.Columns["Tag_Id"];
                this.columnTag_text = base.Columns["Tag_text"];
            }

            private void InitClass() {
                this.columnTag_Id = new global::System.Data.DataColumn("Tag_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnTag_Id);
                this.columnTag_text = new global::System.Data.DataColumn("Tag_text", typeof(string), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnTag_text);
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TagRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(TagRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class RatingsDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnRating_Id;
            private global::System.Data.DataColumn columnFilters_Id;

            public RatingsDataTable() {
                this.TableName = "Ratings";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Rating_IdColumn { get { return this.columnRating_Id; } }
            public global::System.Data.DataColumn Filters_IdColumn { get { return this.columnFilters_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public RatingsRow this[int index] { get { return ((RatingsRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public RatingsRow AddRatingsRow(FiltersRow parentFiltersRowByFilters_Ratings) {
                RatingsRow rowRatingsRow = ((RatingsRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentFiltersRowByFilters_Ratings != null)) {
                    columnValuesArray[1] = parentFiltersRowByFilters_Ratings[0];
                }
                rowRatingsRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowRatingsRow);
                return rowRatingsRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new RatingsDataTable();
            }

            internal void InitVars() {
                this.columnRating_Id = base.Columns["Rating_Id"];
                this.columnFilters_Id = base.Columns["Filters_Id"];
            }

            private void InitClass() {
                this.columnRating_Id = new global::System.Data.DataColumn("Rating_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnRating_Id);
                this.columnFilters_Id = new global::System.Data.DataColumn("Filters_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFilters_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnRating_Id}, true));
                this.columnRating_Id.AutoIncrement = true;
                this.columnRating_Id.AllowDBNull = false;
                this.columnRating_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new RatingsRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(RatingsRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class RatingDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnRating_Id;
            private global::System.Data.DataColumn columnRating_Value;

            public RatingDataTable() {
                this.TableName = "Rating";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn Rating_IdColumn { get { return this.columnRating_Id; } }
            public global::System.Data.DataColumn Rating_ValueColumn { get { return this.columnRating_Value; } }
            public int Count { get { return this.Rows.Count; } }
            public RatingRow this[int index] { get { return ((RatingRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public RatingRow AddRatingRow(RatingsRow parentRatingsRowByRatings_Rating, int Rating_Value) {
                RatingRow rowRatingRow = ((RatingRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, Rating_Value};
                if ((parentRatingsRowByRatings_Rating != null)) {
                    columnValuesArray[0] = parentRatingsRowByRatings_Rating[0];
                }
                rowRatingRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowRatingRow);
                return rowRatingRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new RatingDataTable();
            }

            internal void InitVars() {
                this.columnRating_Id = base.Columns["Rating_Id"];
                this.columnRating_Value = base.Columns["Rating_Value"];
            }

            private void InitClass() {
                this.columnRating_Id = new global::System.Data.DataColumn("Rating_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnRating_Id);
                this.columnRating_Value = new global::System.Data.DataColumn("Rating_Value", typeof(int), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnRating_Value);
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new RatingRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(RatingRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class RuleIDDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnRuleID_Column;
            private global::System.Data.DataColumn columnProcessingRule_Id;

            public RuleIDDataTable() {
                this.TableName = "RuleID";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn RuleID_ColumnColumn { get { return this.columnRuleID_Column; } }
            public global::System.Data.DataColumn ProcessingRule_IdColumn { get { return this.columnProcessingRule_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public RuleIDRow this[int index] { get { return ((RuleIDRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public RuleIDRow AddRuleIDRow(string RuleID_Column, ProcessingRuleRow parentProcessingRuleRowByProcessingRule_RuleID) {
                RuleIDRow rowRuleIDRow = ((RuleIDRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {RuleID_Column, null};
                if ((parentProcessingRuleRowByProcessingRule_RuleID != null)) {
                    columnValuesArray[1] = parentProcessingRuleRowByProcessingRule_RuleID[8];
                }
                rowRuleIDRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowRuleIDRow);
                return rowRuleIDRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new RuleIDDataTable();
            }

            internal void InitVars() {
                this.columnRuleID_Column = base.Columns["RuleID_Column"];
                this.columnProcessingRule_Id = base.Columns["ProcessingRule_Id"];
            }

            private void InitClass() {
                this.columnRuleID_Column = new global::System.Data.DataColumn("RuleID_Column", typeof(string), null, global::System.Data.MappingType.SimpleContent);
                base.Columns.Add(this.columnRuleID_Column);
                this.columnProcessingRule_Id = new global::System.Data.DataColumn("ProcessingRule_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnProcessingRule_Id);
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new RuleIDRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(RuleIDRow);
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ProcessingRuleRow : global::System.Data.DataRow {

            private ProcessingRuleDataTable tableProcessingRule;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ProcessingRuleRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableProcessingRule = ((ProcessingRuleDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ID {
                get {
                    try {
                        return ((string)(this[this.tableProcessingRule.IDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ID\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Enabled {
                get {
                    try {
                        return ((bool)(this[this.tableProcessingRule.EnabledColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Enabled\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.EnabledColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Hidden {
                get {
                    try {
                        return ((bool)(this[this.tableProcessingRule.HiddenColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Hidden\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.HiddenColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RuleType {
                get {
                    try {
                        return ((string)(this[this.tableProcessingRule.RuleTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RuleType\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.RuleTypeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Description {
                get {
                    try {
                        return ((string)(this[this.tableProcessingRule.DescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Description\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.DescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Action {
                get {
                    try {
                        return ((string)(this[this.tableProcessingRule.ActionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Action\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.ActionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ProviderID {
                get {
                    try {
                        return ((string)(this[this.tableProcessingRule.ProviderIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ProviderID\' in table \'ProcessingRule\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableProcessingRule.ProviderIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ApplicationID {
                get {
                    if ((this.IsApplicationIDNull() == true)) {
                        return null;
                    }
                    else {
                        return ((string)(this[this.tableProcessingRule.ApplicationIDColumn]));
                    }
                }
                set {
                    this[this.tableProcessingRule.ApplicationIDColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ProcessingRule_Id {
                get {
                    return ((int)(this[this.tableProcessingRule.ProcessingRule_IdColumn]));
                }
                set {
                    this[this.tableProcessingRule.ProcessingRule_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsHiddenNull() {
                return this.IsNull(this.tableProcessingRule.HiddenColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetHiddenNull() {
                this[this.tableProcessingRule.HiddenColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRuleTypeNull() {
                return this.IsNull(this.tableProcessingRule.RuleTypeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRuleTypeNull() {
                this[this.tableProcessingRule.RuleTypeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsApplicationIDNull() {
                return this.IsNull(this.tableProcessingRule.ApplicationIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetApplicationIDNull() {
                this[this.tableProcessingRule.ApplicationIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public PathRow[] GetPathRows() {
                if ((this.Table.ChildRelations["ProcessingRule_Path"] == null)) {
                    return new PathRow[0];
                }
                else {
                    return ((PathRow[])(base.GetChildRows(this.Table.ChildRelations["ProcessingRule_Path"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ExceptionRow[] GetExceptionRows() {
                if ((this.Table.ChildRelations["ProcessingRule_Exception"] == null)) {
                    return new ExceptionRow[0];
                }
                else {
                    return ((ExceptionRow[])(base.GetChildRows(this.Table.ChildRelations["ProcessingRule_Exception"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FiltersRow[] GetFiltersRows() {
                if ((this.Table.ChildRelations["ProcessingRule_Filters"] == null)) {
                    return new FiltersRow[0];
                }
                else {
                    return ((FiltersRow[])(base.GetChildRows(this.Table.ChildRelations["ProcessingRule_Filters"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public RuleIDRow[] GetRuleIDRows() {
                if ((this.Table.ChildRelations["ProcessingRule_RuleID"] == null)) {
                    return new RuleIDRow[0];
                }
                else {
                    return ((RuleIDRow[])(base.GetChildRows(this.Table.ChildRelations["ProcessingRule_RuleID"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class PathRow : global::System.Data.DataRow {
            
            private PathDataTable tablePath;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PathRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tablePath = ((PathDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool subfolders {
                get {
                    try {
                        return ((bool)(this[this.tablePath.subfoldersColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'subfolders\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.subfoldersColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Path_text {
                get {
                    try {
                        return ((string)(this[this.tablePath.Path_textColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Path_text\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.Path_textColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool create {
                get {
                    try {
                        if ((this.IscreateNull() != true)) {
                            return ((bool)(this[this.tablePath.createColumn]));
                        }
                        else {
                            return true;
                        }
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'create\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.createColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool change {
                get {
                    try {
                        if ((this.IschangeNull() != true)) {
                            return ((bool)(this[this.tablePath.changeColumn]));
                        }
                        else {
                            return true;
                        }
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'change\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.changeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool rename {
                get {
                    try {
                        if ((this.IsrenameNull() != true)) {
                            return ((bool)(this[this.tablePath.renameColumn]));
                        }
                        else {
                            return true;
                        }
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'rename\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.renameColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool delete {
                get {
                    try {
                        if ((this.IsdeleteNull() != true)) {
                            return ((bool)(this[this.tablePath.deleteColumn]));
                        }
                        else {
                            return true;
                        }
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'delete\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.deleteColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ProcessingRule_Id {
                get {
                    try {
                        return ((int)(this[this.tablePath.ProcessingRule_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ProcessingRule_Id\' in table \'Path\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tablePath.ProcessingRule_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ProcessingRuleRow ProcessingRuleRow {
                get {
                    return ((ProcessingRuleRow)(this.GetParentRow(this.Table.ParentRelations["ProcessingRule_Path"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["ProcessingRule_Path"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IssubfoldersNull() {
                return this.IsNull(this.tablePath.subfoldersColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetsubfoldersNull() {
                this[this.tablePath.subfoldersColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPath_textNull() {
                return this.IsNull(this.tablePath.Path_textColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPath_textNull() {
                this[this.tablePath.Path_textColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IscreateNull() {
                return this.IsNull(this.tablePath.createColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetcreateNull() {
                this[this.tablePath.createColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IschangeNull() {
                return this.IsNull(this.tablePath.changeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetchangeNull() {
                this[this.tablePath.changeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsrenameNull() {
                return this.IsNull(this.tablePath.renameColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetrenameNull() {
                this[this.tablePath.renameColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsdeleteNull() {
                return this.IsNull(this.tablePath.deleteColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetdeleteNull() {
                this[this.tablePath.deleteColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsProcessingRule_IdNull() {
                return this.IsNull(this.tablePath.ProcessingRule_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetProcessingRule_IdNull() {
                this[this.tablePath.ProcessingRule_IdColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class ExceptionRow : global::System.Data.DataRow {
            
            private ExceptionDataTable tableException;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExceptionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableException = ((ExceptionDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Exception_Column {
                get {
                    try {
                        return ((string)(this[this.tableException.Exception_ColumnColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Exception_Column\' in table \'Exception\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableException.Exception_ColumnColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ProcessingRule_Id {
                get {
                    try {
                        return ((int)(this[this.tableException.ProcessingRule_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ProcessingRule_Id\' in table \'Exception\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableException.ProcessingRule_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ProcessingRuleRow ProcessingRuleRow {
                get {
                    return ((ProcessingRuleRow)(this.GetParentRow(this.Table.ParentRelations["ProcessingRule_Exception"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["ProcessingRule_Exception"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsException_ColumnNull() {
                return this.IsNull(this.tableException.Exception_ColumnColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetException_ColumnNull() {
                this[this.tableException.Exception_ColumnColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsProcessingRule_IdNull() {
                return this.IsNull(this.tableException.ProcessingRule_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetProcessingRule_IdNull() {
                this[this.tableException.ProcessingRule_IdColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class FiltersRow : global::System.Data.DataRow {
            
            private FiltersDataTable tableFilters;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FiltersRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableFilters = ((FiltersDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Filters_Id {
                get {
                    return ((int)(this[this.tableFilters.Filters_IdColumn]));
                }
                set {
                    this[this.tableFilters.Filters_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ProcessingRule_Id {
                get {
                    try {
                        return ((int)(this[this.tableFilters.ProcessingRule_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ProcessingRule_Id\' in table \'Filters\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableFilters.ProcessingRule_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ProcessingRuleRow ProcessingRuleRow {
                get {
                    return ((ProcessingRuleRow)(this.GetParentRow(this.Table.ParentRelations["ProcessingRule_Filters"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["ProcessingRule_Filters"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsProcessingRule_IdNull() {
                return this.IsNull(this.tableFilters.ProcessingRule_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetProcessingRule_IdNull() {
                this[this.tableFilters.ProcessingRule_IdColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileTypesRow[] GetFileTypesRows() {
                if ((this.Table.ChildRelations["Filters_FileTypes"] == null)) {
                    return new FileTypesRow[0];
                }
                else {
                    return ((FileTypesRow[])(base.GetChildRows(this.Table.ChildRelations["Filters_FileTypes"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributesRow[] GetAttributesRows() {
                if ((this.Table.ChildRelations["Filters_Attributes"] == null)) {
                    return new AttributesRow[0];
                }
                else {
                    return ((AttributesRow[])(base.GetChildRows(this.Table.ChildRelations["Filters_Attributes"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SizeRestrictionsRow[] GetSizeRestrictionsRows() {
                if ((this.Table.ChildRelations["Filters_SizeRestrictions"] == null)) {
                    return new SizeRestrictionsRow[0];
                }
                else {
                    return ((SizeRestrictionsRow[])(base.GetChildRows(this.Table.ChildRelations["Filters_SizeRestrictions"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TagsRow[] GetTagsRows() {
                if ((this.Table.ChildRelations["Filters_Tags"] == null)) {
                    return new TagsRow[0];
                }
                else {
                    return ((TagsRow[])(base.GetChildRows(this.Table.ChildRelations["Filters_Tags"])));
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public RatingsRow[] GetRatingsRows() {
                if ((this.Table.ChildRelations["Filters_Ratings"] == null)) {
                    return new RatingsRow[0];
                }
                else {
                    return ((RatingsRow[])(base.GetChildRows(this.Table.ChildRelations["Filters_Ratings"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class FileTypesRow : global::System.Data.DataRow {
            
            private FileTypesDataTable tableFileTypes;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FileTypesRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableFileTypes = ((FileTypesDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int FileTypes_Id {
                get {
                    return ((int)(this[this.tableFileTypes.FileTypes_IdColumn]));
                }
                set {
                    this[this.tableFileTypes.FileTypes_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Filters_Id {
                get {
                    try {
                        return ((int)(this[this.tableFileTypes.Filters_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Filters_Id\' in table \'FileTypes\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableFileTypes.Filters_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FiltersRow FiltersRow {
                get {
                    return ((FiltersRow)(this.GetParentRow(this.Table.ParentRelations["Filters_FileTypes"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Filters_FileTypes"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFilters_IdNull() {
                return this.IsNull(this.tableFileTypes.Filters_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFilters_IdNull() {
                this[this.tableFileTypes.Filters_IdColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TypeRow[] GetTypeRows() {
                if ((this.Table.ChildRelations["FileTypes_Type"] == null)) {
                    return new TypeRow[0];
                }
                else {
                    return ((TypeRow[])(base.GetChildRows(this.Table.ChildRelations["FileTypes_Type"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class TypeRow : global::System.Data.DataRow {
            
            private TypeDataTable tableType;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TypeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableType = ((TypeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Primary {
                get {
                    try {
                        return ((bool)(this[this.tableType.PrimaryColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Primary\' in table \'Type\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableType.PrimaryColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Internal {
                get {
                    try {
                        return ((bool)(this[this.tableType.InternalColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Internal\' in table \'Type\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableType.InternalColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Type_text {
                get {
                    return ((string)(this[this.tableType.Type_textColumn]));
                }
                set {
                    this[this.tableType.Type_textColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int FileTypes_Id {
                get {
                    try {
                        return ((int)(this[this.tableType.FileTypes_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'FileTypes_Id\' in table \'Type\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableType.FileTypes_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileTypesRow FileTypesRow {
                get {
                    return ((FileTypesRow)(this.GetParentRow(this.Table.ParentRelations["FileTypes_Type"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FileTypes_Type"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPrimaryNull() {
                return this.IsNull(this.tableType.PrimaryColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPrimaryNull() {
                this[this.tableType.PrimaryColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsInternalNull() {
                return this.IsNull(this.tableType.InternalColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetInternalNull() {
                this[this.tableType.InternalColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFileTypes_IdNull() {
                return this.IsNull(this.tableType.FileTypes_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFileTypes_IdNull() {
                this[this.tableType.FileTypes_IdColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class AttributesRow : global::System.Data.DataRow {
            
            private AttributesDataTable tableAttributes;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AttributesRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableAttributes = ((AttributesDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Attributes_Id {
                get {
                    return ((int)(this[this.tableAttributes.Attributes_IdColumn]));
                }
                set {
                    this[this.tableAttributes.Attributes_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Filters_Id {
                get {
                    try {
                        return ((int)(this[this.tableAttributes.Filters_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Filters_Id\' in table \'Attributes\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableAttributes.Filters_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FiltersRow FiltersRow {
                get {
                    return ((FiltersRow)(this.GetParentRow(this.Table.ParentRelations["Filters_Attributes"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Filters_Attributes"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFilters_IdNull() {
                return this.IsNull(this.tableAttributes.Filters_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFilters_IdNull() {
                this[this.tableAttributes.Filters_IdColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributeRow[] GetAttributeRows() {
                if ((this.Table.ChildRelations["Attributes_Attribute"] == null)) {
                    return new AttributeRow[0];
                }
                else {
                    return ((AttributeRow[])(base.GetChildRows(this.Table.ChildRelations["Attributes_Attribute"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class AttributeRow : global::System.Data.DataRow {
            
            private AttributeDataTable tableAttribute;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AttributeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableAttribute = ((AttributeDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool HasAttribute {
                get {
                    try {
                        return ((bool)(this[this.tableAttribute.HasAttributeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'HasAttribute\' in table \'Attribute\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableAttribute.HasAttributeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Attribute_text {
                get {
                    return ((string)(this[this.tableAttribute.Attribute_textColumn]));
                }
                set {
                    this[this.tableAttribute.Attribute_textColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Attributes_Id {
                get {
                    try {
                        return ((int)(this[this.tableAttribute.Attributes_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Attributes_Id\' in table \'Attribute\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableAttribute.Attributes_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttributesRow AttributesRow {
                get {
                    return ((AttributesRow)(this.GetParentRow(this.Table.ParentRelations["Attributes_Attribute"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Attributes_Attribute"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsHasAttributeNull() {
                return this.IsNull(this.tableAttribute.HasAttributeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetHasAttributeNull() {
                this[this.tableAttribute.HasAttributeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAttributes_IdNull() {
                return this.IsNull(this.tableAttribute.Attributes_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAttributes_IdNull() {
                this[this.tableAttribute.Attributes_IdColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public class SizeRestrictionsRow : global::System.Data.DataRow {
            
            private SizeRestrictionsDataTable tableSizeRestrictions;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SizeRestrictionsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSizeRestrictions = ((SizeRestrictionsDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int SizeRestrictions_Id {
                get {
                    return ((int)(this[this.tableSizeRestrictions.SizeRestrictions_IdColumn]));
                }
                set {
                    this[this.tableSizeRestrictions.SizeRestrictions_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Filters_Id {
                get {
                    try {
                        return ((int)(this[this.tableSizeRestrictions.Filters_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Filters_Id\' in table \'SizeRestrictions\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSizeRestrictions.Filters_IdColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FiltersRow FiltersRow {
                get {
                    return ((FiltersRow)(this.GetParentRow(this.Table.ParentRelations["Filters_SizeRestrictions"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Filters_SizeRestrictions"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsFilters_IdNull() {
                return this.IsNull(this.tableSizeRestrictions.Filters_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetFilters_IdNull() {
                this[this.tableSizeRestrictions.Filters_IdColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SizeRestrictionRow[] GetSizeRestrictionRows() {
                if ((this.Table.ChildRelations["SizeRestrictions_SizeRestriction"] == null)) {
                    return new SizeRestrictionRow[0];
                }
                else {
                    return ((SizeRestrictionRow[])(base.GetChildRows(this.Table.ChildRelations["SizeRestrictions_SizeRestriction"])));
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class SizeRestrictionRow : global::System.Data.DataRow {
            
            private SizeRestrictionDataTable tableSizeRestriction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SizeRestrictionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSizeRestriction = ((SizeRestrictionDataTable)(this.Table));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Operator {
                get {
                    try {
                        return ((string)(this[this.tableSizeRestriction.OperatorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Operator\' in table \'SizeRestriction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSizeRestriction.OperatorColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public long SizeRestriction_text {
                get {
                    return ((long)(this[this.tableSizeRestriction.SizeRestriction_textColumn]));
                }
                set {
                    this[this.tableSizeRestriction.SizeRestriction_textColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int SizeRestrictions_Id {
                get {
                    try {
                        return ((int)(this[this.tableSizeRestriction.SizeRestrictions_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'SizeRestrictions_Id\' in table \'SizeRestriction\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSizeRestriction.SizeRestrictions_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SizeRestrictionsRow SizeRestrictionsRow {
                get {
                    return ((SizeRestrictionsRow)(this.GetParentRow(this.Table.ParentRelations["SizeRestrictions_SizeRestriction"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["SizeRestrictions_SizeRestriction"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOperatorNull() {
                return this.IsNull(this.tableSizeRestriction.OperatorColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOperatorNull() {
                this[this.tableSizeRestriction.OperatorColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSizeRestrictions_IdNull() {
                return this.IsNull(this.tableSizeRestriction.SizeRestrictions_IdColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSizeRestrictions_IdNull() {
                this[this.tableSizeRestriction.SizeRestrictions_IdColumn] = global::System.Convert.DBNull;
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class TagsRow : global::System.Data.DataRow {

            private TagsDataTable tableTags;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TagsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableTags = ((TagsDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Tag_Id {
                get {
                    return ((int)(this[this.tableTags.Tag_IdColumn]));
                }
                set {
                    this[this.tableTags.Tag_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Filters_Id {
                get {
                    try {
                        return ((int)(this[this.tableTags.Filters_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Filters_Id\' in table \'Tags\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTags.Filters_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FiltersRow FiltersRow {
                get {
                    return ((FiltersRow)(this.GetParentRow(this.Table.ParentRelations["Filters_Tags"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Filters_Tags"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TagRow[] GetTagRows() {
                if ((this.Table.ChildRelations["Tags_Tag"] == null)) {
                    return new TagRow[0];
                }
                else {
                    return ((TagRow[])(base.GetChildRows(this.Table.ChildRelations["Tags_Tag"])));
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class TagRow : global::System.Data.DataRow {

            private TagDataTable tableTag;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TagRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableTag = ((TagDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Tag_Id {
                get {
                    try {
                        return ((int)(this[this.tableTag.Tag_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Tag_Id\' in table \'Tag\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTag.Tag_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Tag_text {
                get {
                    try {
                        return ((string)(this[this.tableTag.Tag_textColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Tag_text\' in table \'Tag\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableTag.Tag_textColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public TagsRow TagsRow {
                get {
                    return ((TagsRow)(this.GetParentRow(this.Table.ParentRelations["Tags_Tag"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Tags_Tag"]);
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class RatingsRow : global::System.Data.DataRow {

            private RatingsDataTable tableRatings;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal RatingsRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRatings = ((RatingsDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Rating_Id {
                get {
                    return ((int)(this[this.tableRatings.Rating_IdColumn]));
                }
                set {
                    this[this.tableRatings.Rating_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Filters_Id {
                get {
                    try {
                        return ((int)(this[this.tableRatings.Filters_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Filters_Id\' in table \'Ratings\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRatings.Filters_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FiltersRow FiltersRow {
                get {
                    return ((FiltersRow)(this.GetParentRow(this.Table.ParentRelations["Filters_Ratings"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Filters_Ratings"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public RatingRow[] GetRatingRows() {
                if ((this.Table.ChildRelations["Ratings_Rating"] == null)) {
                    return new RatingRow[0];
                }
                else {
                    return ((RatingRow[])(base.GetChildRows(this.Table.ChildRelations["Ratings_Rating"])));
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class RatingRow : global::System.Data.DataRow {

            private RatingDataTable tableRating;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal RatingRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRating = ((RatingDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Rating_Id {
                get {
                    try {
                        return ((int)(this[this.tableRating.Rating_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Rating_Id\' in table \'Rating\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRating.Rating_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Rating_Value {
                get {
                    try {
                        return ((int)(this[this.tableRating.Rating_ValueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Rating_Value\' in table \'Rating\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRating.Rating_ValueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public RatingsRow RatingsRow {
                get {
                    return ((RatingsRow)(this.GetParentRow(this.Table.ParentRelations["Ratings_Rating"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Ratings_Rating"]);
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class RuleIDRow : global::System.Data.DataRow {

            private RuleIDDataTable tableRuleID;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal RuleIDRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableRuleID = ((RuleIDDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string RuleID_Column {
                get {
                    try {
                        return ((string)(this[this.tableRuleID.RuleID_ColumnColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'RuleID_Column\' in table \'RuleID\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRuleID.RuleID_ColumnColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ProcessingRule_Id {
                get {
                    try {
                        return ((int)(this[this.tableRuleID.ProcessingRule_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ProcessingRule_Id\' in table \'RuleID\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableRuleID.ProcessingRule_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ProcessingRuleRow ProcessingRuleRow {
                get {
                    return ((ProcessingRuleRow)(this.GetParentRow(this.Table.ParentRelations["ProcessingRule_RuleID"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["ProcessingRule_RuleID"]);
                }
            }
        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        public class ProcessingRuleRowChangeEvent : global::System.EventArgs {

            private ProcessingRuleRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ProcessingRuleRowChangeEvent(ProcessingRuleRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ProcessingRuleRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        public delegate void ProcessingRuleRowChangeEventHandler(object sender, ProcessingRuleRowChangeEvent e);
    }
}

#pragma warning restore 1591
