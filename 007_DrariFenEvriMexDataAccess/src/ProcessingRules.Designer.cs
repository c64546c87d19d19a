namespace DrariFen.EvriMex.DataAccess {
    
    
    public partial class ProcessingRules : global::System.Data.DataSet {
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
        }
    }
}
