using System.Drawing;
using System.Globalization;
using System.Resources;

namespace DrariFen.Client.UI
{
    /// <summary>
    /// The UI's images, from Resource.resx (manifest resource "DrariFen.Client.UI.Resource").
    /// Each call gives a new Bitmap.
    /// </summary>
    public class Resource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("DrariFen.Client.UI.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static Bitmap Get(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name, resourceCulture);
        }

        public static Bitmap Close
        {
            get { return Get("Close"); }
        }

        public static Bitmap Hidden
        {
            get { return Get("Hidden"); }
        }

        public static Bitmap Logo
        {
            get { return Get("Logo"); }
        }

        public static Bitmap ServerDown
        {
            get { return Get("ServerDown"); }
        }

        public static Bitmap ServerOK
        {
            get { return Get("ServerOK"); }
        }

        public static Bitmap ServerTimeout
        {
            get { return Get("ServerTimeout"); }
        }

        public static Bitmap add_folder_16x16
        {
            get { return Get("add_folder_16x16"); }
        }

        public static Bitmap addressbook
        {
            get { return Get("addressbook"); }
        }

        public static Bitmap alert_64x64
        {
            get { return Get("alert_64x64"); }
        }

        public static Bitmap arrow_down_white
        {
            get { return Get("arrow_down_white"); }
        }

        public static Bitmap arrow_up_white
        {
            get { return Get("arrow_up_white"); }
        }

        public static Bitmap avatar_16x16
        {
            get { return Get("avatar_16x16"); }
        }

        public static Bitmap background
        {
            get { return Get("background"); }
        }

        public static Bitmap blue_click
        {
            get { return Get("blue_click"); }
        }

        public static Bitmap blue_hover
        {
            get { return Get("blue_hover"); }
        }

        public static Bitmap blue_normal
        {
            get { return Get("blue_normal"); }
        }

        public static Bitmap btn_disabled
        {
            get { return Get("btn_disabled"); }
        }

        public static Bitmap btn_hover
        {
            get { return Get("btn_hover"); }
        }

        public static Bitmap btn_normal
        {
            get { return Get("btn_normal"); }
        }

        public static Bitmap btn_select
        {
            get { return Get("btn_select"); }
        }

        public static Bitmap bullets
        {
            get { return Get("bullets"); }
        }

        public static Bitmap close_click
        {
            get { return Get("close_click"); }
        }

        public static Bitmap close_hover
        {
            get { return Get("close_hover"); }
        }

        public static Bitmap close_normal
        {
            get { return Get("close_normal"); }
        }

        public static Bitmap conflict_64x64
        {
            get { return Get("conflict_64x64"); }
        }

        public static Bitmap dottedline
        {
            get { return Get("dottedline"); }
        }

        public static Bitmap first_click
        {
            get { return Get("first_click"); }
        }

        public static Bitmap first_hover
        {
            get { return Get("first_hover"); }
        }

        public static Bitmap first_normal
        {
            get { return Get("first_normal"); }
        }

        public static Bitmap folder32x32
        {
            get { return Get("folder32x32"); }
        }

        public static Bitmap gdrive
        {
            get { return Get("gdrive"); }
        }

        public static Bitmap gicon_doc
        {
            get { return Get("gicon_doc"); }
        }

        public static Bitmap gicon_ppt
        {
            get { return Get("gicon_ppt"); }
        }

        public static Bitmap gicon_xls
        {
            get { return Get("gicon_xls"); }
        }

        public static Bitmap header
        {
            get { return Get("header"); }
        }

        public static Bitmap header_bg
        {
            get { return Get("header_bg"); }
        }

        public static Bitmap help_click
        {
            get { return Get("help_click"); }
        }

        public static Bitmap help_hover
        {
            get { return Get("help_hover"); }
        }

        public static Bitmap help_normal
        {
            get { return Get("help_normal"); }
        }

        public static Bitmap hide
        {
            get { return Get("hide"); }
        }

        public static Bitmap icon_addshares
        {
            get { return Get("icon_addshares"); }
        }

        public static Bitmap icon_delete
        {
            get { return Get("icon_delete"); }
        }

        public static Bitmap icon_doc
        {
            get { return Get("icon_doc"); }
        }

        public static Bitmap icon_editor
        {
            get { return Get("icon_editor"); }
        }

        public static Bitmap icon_empty_trash
        {
            get { return Get("icon_empty_trash"); }
        }

        public static Bitmap icon_files
        {
            get { return Get("icon_files"); }
        }

        public static Bitmap icon_gdoc
        {
            get { return Get("icon_gdoc"); }
        }

        public static Bitmap icon_gppt
        {
            get { return Get("icon_gppt"); }
        }

        public static Bitmap icon_gxls
        {
            get { return Get("icon_gxls"); }
        }

        public static Bitmap icon_needsattention
        {
            get { return Get("icon_needsattention"); }
        }

        public static Bitmap icon_online
        {
            get { return Get("icon_online"); }
        }

        public static Bitmap icon_openfilelocation
        {
            get { return Get("icon_openfilelocation"); }
        }

        public static Bitmap icon_owner
        {
            get { return Get("icon_owner"); }
        }

        public static Bitmap icon_pdf
        {
            get { return Get("icon_pdf"); }
        }

        public static Bitmap icon_ppt
        {
            get { return Get("icon_ppt"); }
        }

        public static Bitmap icon_renamev2
        {
            get { return Get("icon_renamev2"); }
        }

        public static Bitmap icon_resolve
        {
            get { return Get("icon_resolve"); }
        }

        public static Bitmap icon_revisionsv2
        {
            get { return Get("icon_revisionsv2"); }
        }

        public static Bitmap icon_search2
        {
            get { return Get("icon_search2"); }
        }

        public static Bitmap icon_share
        {
            get { return Get("icon_share"); }
        }

        public static Bitmap icon_share_bk
        {
            get { return Get("icon_share_bk"); }
        }

        public static Bitmap icon_share_w
        {
            get { return Get("icon_share_w"); }
        }

        public static Bitmap icon_sharedfolder
        {
            get { return Get("icon_sharedfolder"); }
        }

        public static Bitmap icon_sharedfolder_bk
        {
            get { return Get("icon_sharedfolder_bk"); }
        }

        public static Bitmap icon_sharedfolder_bk_w
        {
            get { return Get("icon_sharedfolder_bk_w"); }
        }

        public static Bitmap icon_sharedfolder_w
        {
            get { return Get("icon_sharedfolder_w"); }
        }

        public static Bitmap icon_star
        {
            get { return Get("icon_star"); }
        }

        public static Bitmap icon_viewer
        {
            get { return Get("icon_viewer"); }
        }

        public static Bitmap icon_xls
        {
            get { return Get("icon_xls"); }
        }

        public static Bitmap info64x64
        {
            get { return Get("info64x64"); }
        }

        public static Bitmap last_click
        {
            get { return Get("last_click"); }
        }

        public static Bitmap last_hover
        {
            get { return Get("last_hover"); }
        }

        public static Bitmap last_normal
        {
            get { return Get("last_normal"); }
        }

        public static Bitmap lightgrey_click
        {
            get { return Get("lightgrey_click"); }
        }

        public static Bitmap lightgrey_hover
        {
            get { return Get("lightgrey_hover"); }
        }

        public static Bitmap lightgrey_normal
        {
            get { return Get("lightgrey_normal"); }
        }

        public static Bitmap loading
        {
            get { return Get("loading"); }
        }

        public static Bitmap next_click
        {
            get { return Get("next_click"); }
        }

        public static Bitmap next_hover
        {
            get { return Get("next_hover"); }
        }

        public static Bitmap next_normal
        {
            get { return Get("next_normal"); }
        }

        public static Bitmap popup_header
        {
            get { return Get("popup_header"); }
        }

        public static Bitmap previous_click
        {
            get { return Get("previous_click"); }
        }

        public static Bitmap previous_hover
        {
            get { return Get("previous_hover"); }
        }

        public static Bitmap previous_normal
        {
            get { return Get("previous_normal"); }
        }

        public static Bitmap question_64
        {
            get { return Get("question_64"); }
        }

        public static Bitmap remove_16x16
        {
            get { return Get("remove_16x16"); }
        }

        public static Bitmap share_placeholder
        {
            get { return Get("share_placeholder"); }
        }

        public static Bitmap star
        {
            get { return Get("star"); }
        }

        public static Bitmap unhide
        {
            get { return Get("unhide"); }
        }

        public static Bitmap unknown
        {
            get { return Get("unknown"); }
        }

        public static Bitmap unstar
        {
            get { return Get("unstar"); }
        }

        public static Bitmap upload_watermark_big3
        {
            get { return Get("upload_watermark_big3"); }
        }
    }
}
