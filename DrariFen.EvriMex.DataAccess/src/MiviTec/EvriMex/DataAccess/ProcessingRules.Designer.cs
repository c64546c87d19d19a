#pragma warning disable 1591

namespace MiviTec.EvriMex.DataAccess {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class ProcessingRules : global::System.Data.DataSet
    {
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ProcessingRuleRow : global::System.Data.DataRow {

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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class PathRow : global::System.Data.DataRow {
            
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
            public bool create {
                get {
                    try {
                        if ((this.IsCreateEventNull() != true)) {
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
                        if ((this.IsChangeEventNull() != true)) {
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
                        if ((this.IsRenameEventNull() != true)) {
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
                        if ((this.IsDeleteEventNull() != true)) {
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
            public bool IsCreateEventNull() {
                return this.IsNull(this.tablePath.createColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsChangeEventNull() {
                return this.IsNull(this.tablePath.changeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsRenameEventNull() {
                return this.IsNull(this.tablePath.renameColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDeleteEventNull() {
                return this.IsNull(this.tablePath.deleteColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetsubfoldersNull() {
                this[this.tablePath.subfoldersColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetCreateEventNull() {
                this[this.tablePath.createColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetChangeEventNull() {
                this[this.tablePath.changeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetRenameEventNull() {
                this[this.tablePath.renameColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDeleteEventNull() {
                this[this.tablePath.deleteColumn] = global::System.Convert.DBNull;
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class ExceptionRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class FiltersRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class FileTypesRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class TypeRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class AttributesRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class AttributeRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class SizeRestrictionsRow : global::System.Data.DataRow {
            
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
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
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
    }
}

#pragma warning restore 1591
