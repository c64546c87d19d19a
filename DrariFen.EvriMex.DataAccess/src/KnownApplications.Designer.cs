#pragma warning disable 1591

namespace DrariFen.EvriMex.DataAccess {


    /// <summary>
    ///Represents a strongly typed in-memory cache of data: the applications the rules know, each with
    ///the file types it opens (read from Applications.xml by KnownApplicationsHelper).
    ///</summary>
    [global::System.Serializable()]
    public partial class KnownApplications : global::System.Data.DataSet {

        private ApplicationDataTable tableApplication;
        private FileTypesDataTable tableFileTypes;
        private TypeDataTable tableType;
        private global::System.Data.DataRelation relationApplication_FileTypes;
        private global::System.Data.DataRelation relationFileTypes_Type;

        public KnownApplications() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }

        protected KnownApplications(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            // The schema is the one built in code, so only the rows are read from the stream.
            this.InitClass();
            this.GetSerializationData(info, context);
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
        }

        public ApplicationDataTable Application { get { return this.tableApplication; } }
        public FileTypesDataTable FileTypes { get { return this.tableFileTypes; } }
        public TypeDataTable Type { get { return this.tableType; } }

        public override global::System.Data.DataSet Clone() {
            KnownApplications cln = ((KnownApplications)(base.Clone()));
            cln.InitVars();
            return cln;
        }

        internal void InitVars() {
            this.InitVars(true);
        }

        internal void InitVars(bool initTable) {
            this.tableApplication = ((ApplicationDataTable)(base.Tables["Application"]));
            if (initTable && (this.tableApplication != null)) this.tableApplication.InitVars();
            this.tableFileTypes = ((FileTypesDataTable)(base.Tables["FileTypes"]));
            if (initTable && (this.tableFileTypes != null)) this.tableFileTypes.InitVars();
            this.tableType = ((TypeDataTable)(base.Tables["Type"]));
            if (initTable && (this.tableType != null)) this.tableType.InitVars();
            this.relationApplication_FileTypes = this.Relations["Application_FileTypes"];
            this.relationFileTypes_Type = this.Relations["FileTypes_Type"];
        }

        private void InitClass() {
            this.DataSetName = "KnownApplications";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/KnownApplications.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableApplication = new ApplicationDataTable();
            base.Tables.Add(this.tableApplication);
            this.tableFileTypes = new FileTypesDataTable();
            base.Tables.Add(this.tableFileTypes);
            this.tableType = new TypeDataTable();
            base.Tables.Add(this.tableType);
            global::System.Data.ForeignKeyConstraint fkc;
            fkc = new global::System.Data.ForeignKeyConstraint("Application_FileTypes", new global::System.Data.DataColumn[] {
                        this.tableApplication.Application_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFileTypes.Application_IdColumn});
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
            this.relationApplication_FileTypes = new global::System.Data.DataRelation("Application_FileTypes", new global::System.Data.DataColumn[] {
                        this.tableApplication.Application_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableFileTypes.Application_IdColumn}, false);
            this.relationApplication_FileTypes.Nested = true;
            this.Relations.Add(this.relationApplication_FileTypes);
            this.relationFileTypes_Type = new global::System.Data.DataRelation("FileTypes_Type", new global::System.Data.DataColumn[] {
                        this.tableFileTypes.FileTypes_IdColumn}, new global::System.Data.DataColumn[] {
                        this.tableType.FileTypes_IdColumn}, false);
            this.relationFileTypes_Type.Nested = true;
            this.Relations.Add(this.relationFileTypes_Type);
        }

        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class ApplicationDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnID;
            private global::System.Data.DataColumn columnIsGroup;
            private global::System.Data.DataColumn columnName;
            private global::System.Data.DataColumn columnVendor;
            private global::System.Data.DataColumn columnExecutable;
            private global::System.Data.DataColumn columnIcon;
            private global::System.Data.DataColumn columnDescription;
            private global::System.Data.DataColumn columnApplication_Id;

            public ApplicationDataTable() {
                this.TableName = "Application";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn IDColumn { get { return this.columnID; } }
            public global::System.Data.DataColumn IsGroupColumn { get { return this.columnIsGroup; } }
            public global::System.Data.DataColumn NameColumn { get { return this.columnName; } }
            public global::System.Data.DataColumn VendorColumn { get { return this.columnVendor; } }
            public global::System.Data.DataColumn ExecutableColumn { get { return this.columnExecutable; } }
            public global::System.Data.DataColumn IconColumn { get { return this.columnIcon; } }
            public global::System.Data.DataColumn DescriptionColumn { get { return this.columnDescription; } }
            public global::System.Data.DataColumn Application_IdColumn { get { return this.columnApplication_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public ApplicationRow this[int index] { get { return ((ApplicationRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public ApplicationRow AddApplicationRow(string ID, bool IsGroup, string Name, string Vendor, string Executable, string Icon, string Description) {
                ApplicationRow rowApplicationRow = ((ApplicationRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {ID, IsGroup, Name, Vendor, Executable, Icon, Description, null};
                rowApplicationRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowApplicationRow);
                return rowApplicationRow;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new ApplicationDataTable();
            }

            internal void InitVars() {
                this.columnID = base.Columns["ID"];
                this.columnIsGroup = base.Columns["IsGroup"];
                this.columnName = base.Columns["Name"];
                this.columnVendor = base.Columns["Vendor"];
                this.columnExecutable = base.Columns["Executable"];
                this.columnIcon = base.Columns["Icon"];
                this.columnDescription = base.Columns["Description"];
                this.columnApplication_Id = base.Columns["Application_Id"];
            }

            private void InitClass() {
                this.columnID = new global::System.Data.DataColumn("ID", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnID);
                this.columnIsGroup = new global::System.Data.DataColumn("IsGroup", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIsGroup);
                this.columnName = new global::System.Data.DataColumn("Name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnVendor = new global::System.Data.DataColumn("Vendor", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnVendor);
                this.columnExecutable = new global::System.Data.DataColumn("Executable", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExecutable);
                this.columnIcon = new global::System.Data.DataColumn("Icon", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnIcon);
                this.columnDescription = new global::System.Data.DataColumn("Description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDescription);
                this.columnApplication_Id = new global::System.Data.DataColumn("Application_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnApplication_Id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnApplication_Id}, true));
                this.columnApplication_Id.AutoIncrement = true;
                this.columnID.AllowDBNull = false;
                this.columnApplication_Id.AllowDBNull = false;
                this.columnApplication_Id.Unique = true;
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new ApplicationRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(ApplicationRow);
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class FileTypesDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {

            private global::System.Data.DataColumn columnFileTypes_Id;
            private global::System.Data.DataColumn columnApplication_Id;

            public FileTypesDataTable() {
                this.TableName = "FileTypes";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn FileTypes_IdColumn { get { return this.columnFileTypes_Id; } }
            public global::System.Data.DataColumn Application_IdColumn { get { return this.columnApplication_Id; } }
            public int Count { get { return this.Rows.Count; } }
            public FileTypesRow this[int index] { get { return ((FileTypesRow)(this.Rows[index])); } }

            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            public FileTypesRow AddFileTypesRow(ApplicationRow parentApplicationRowByApplication_FileTypes) {
                FileTypesRow rowFileTypesRow = ((FileTypesRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {null, null};
                if ((parentApplicationRowByApplication_FileTypes != null)) {
                    columnValuesArray[1] = parentApplicationRowByApplication_FileTypes[7];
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
                this.columnApplication_Id = base.Columns["Application_Id"];
            }

            private void InitClass() {
                this.columnFileTypes_Id = new global::System.Data.DataColumn("FileTypes_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnFileTypes_Id);
                this.columnApplication_Id = new global::System.Data.DataColumn("Application_Id", typeof(int), null, global::System.Data.MappingType.Hidden);
                base.Columns.Add(this.columnApplication_Id);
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
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class ApplicationRow : global::System.Data.DataRow {

            private ApplicationDataTable tableApplication;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ApplicationRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableApplication = ((ApplicationDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string ID {
                get {
                    return ((string)(this[this.tableApplication.IDColumn]));
                }
                set {
                    this[this.tableApplication.IDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsGroup {
                get {
                    try {
                        return ((bool)(this[this.tableApplication.IsGroupColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'IsGroup\' in table \'Application\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableApplication.IsGroupColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Name {
                get {
                    try {
                        return ((string)(this[this.tableApplication.NameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Name\' in table \'Application\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableApplication.NameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Vendor {
                get {
                    try {
                        return ((string)(this[this.tableApplication.VendorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Vendor\' in table \'Application\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableApplication.VendorColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Executable {
                get {
                    try {
                        return ((string)(this[this.tableApplication.ExecutableColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Executable\' in table \'Application\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableApplication.ExecutableColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Icon {
                get {
                    try {
                        return ((string)(this[this.tableApplication.IconColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Icon\' in table \'Application\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableApplication.IconColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Description {
                get {
                    try {
                        return ((string)(this[this.tableApplication.DescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Description\' in table \'Application\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableApplication.DescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Application_Id {
                get {
                    return ((int)(this[this.tableApplication.Application_IdColumn]));
                }
                set {
                    this[this.tableApplication.Application_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsIsGroupNull() {
                return this.IsNull(this.tableApplication.IsGroupColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetIsGroupNull() {
                this[this.tableApplication.IsGroupColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileTypesRow[] GetFileTypesRows() {
                if ((this.Table.ChildRelations["Application_FileTypes"] == null)) {
                    return new FileTypesRow[0];
                }
                else {
                    return ((FileTypesRow[])(base.GetChildRows(this.Table.ChildRelations["Application_FileTypes"])));
                }
            }
        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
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
            public int Application_Id {
                get {
                    try {
                        return ((int)(this[this.tableFileTypes.Application_IdColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Application_Id\' in table \'FileTypes\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableFileTypes.Application_IdColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public ApplicationRow ApplicationRow {
                get {
                    return ((ApplicationRow)(this.GetParentRow(this.Table.ParentRelations["Application_FileTypes"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["Application_FileTypes"]);
                }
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
        }
    }
}

#pragma warning restore 1591
