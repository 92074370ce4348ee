/*
 * Fills a caller-supplied non-generic dictionary with nine fixed presets. Each preset is keyed by
 * a string such as sp_grow_diamond and stored as a DateTimeFormatter. That formatter is built from
 * a leading string, an array of CultureCalendarInfo entries, a null, and a 13-element string list.
 * Each CultureCalendarInfo takes a name, then lists that are either null or hold seven, thirteen
 * or two strings. The class keeps no state, so the static method is the only way in.
 */
using System.Collections;
using System.Collections.Generic;

class AnimationPresetTable
{
    /// <summary>
    /// Every preset goes in through IDictionary.Add, which by its contract throws ArgumentException
    /// when a key is already present. Calling this twice on one table, or on a table that already
    /// holds any of these keys, therefore fails partway, leaving the earlier presets added. A null
    /// table fails on the first Add.
    /// </summary>
    public static void FillPresetTable(System.Collections.IDictionary table)
    {
        // In this entry each 13-element list repeats one value twelve times and ends with an empty
        // string. The slots after the height list are all null.
        var diamondEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("sp_effect_diamond_black", new string[]{"left","center","right","top_left","top","top_right","bottom_left"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, new string[]{"height","height","height","height","height","height","height","height","height","height","height","height",""}, null, null, null)};
        // The trailing list has thirteen entries, the same length as the width and height lists in
        // the entry above. Every preset in this method keeps that shape.
        table.Add("sp_grow_diamond", new DateTimeFormatter("ppt_w", diamondEffects, null, new string[]{"right","left","right","bottom","bottom","bottom","top","top","top","right","left","bottom","top"}));
        // Unlike diamond, this entry also fills the sixth argument, with a third 13-element list
        // of depth values.
        var starEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("sp_effect_star_black", new string[]{"left","center","right","top_left","top","top_right","bottom_left"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, new string[]{"height","height","height","height","height","height","height","height","height","height","height","height",""}, new string[]{"depth","depth","depth","depth","depth","depth","depth","depth","depth","depth","depth","depth",""}, null, null)};
        table.Add("sp_grow_star", new DateTimeFormatter("ms-graph-star", starEffects, null, new string[]{"bottom_left","top","bottom_right","bottom_left","left","bottom_left","bottom_right","right","bottom_right","top","left","right","bottom"}));
        var triangleEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("sp_effect_triangle_black", new string[]{"top_left","bottom","top_right","top_left","right","bottom_left","bottom_right"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, new string[]{"height","height","height","height","height","height","height","height","height","height","height","height",""}, null, null, null)};
        table.Add("sp_grow_triangle", new DateTimeFormatter("ppt_w", triangleEffects, null, new string[]{"right","left","right","bottom","top","bottom","top","right","left","bottom","top","bottom","top"}));
        // Both entries share the name nothing and the same 7-element list: vertical_border six
        // times, then horizontal_border. The second entry passes null where the first has its
        // height list.
        var wipeEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("nothing", new string[]{"vertical_border","vertical_border","vertical_border","vertical_border","vertical_border","vertical_border","horizontal_border"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, new string[]{"height","height","height","height","height","height","height","height","height","height","height","height",""}, null, null, null)
            , new CultureCalendarInfo("nothing", new string[]{"vertical_border","vertical_border","vertical_border","vertical_border","vertical_border","vertical_border","horizontal_border"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, null, null, null, null)};
        // The leading string here is w, not the ppt_w used by the diamond, triangle, wind, flip
        // and flash presets.
        table.Add("sp_mos_wipe", new DateTimeFormatter("w", wipeEffects, null, new string[]{"y_pt","x_1","x_2","x_3","x_4","x_5","y_1","y_2","y_3","y_4","y_5","y_6","y_7"}));
        // Scale lists take the place of plain width and height, and the last slot holds a
        // 2-element list of width and height.
        var zoomEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("Component_3_1", new string[]{"left","center","right","top_left","top","top_right","bottom_left"}, null, new string[]{"scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width","scale_to_width",""}, new string[]{"scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height","scale_to_height",""}, null, null, new string[]{"width","height"})};
        table.Add("ppt_spr_oval_zoom_final_page", new DateTimeFormatter("from_width_of_oval_pt", zoomEffects, null, new string[]{"s1_35","s1_5","s1_65","s1_8","s1_95","s2_1","pos_y","s2_25","s2_4","s2_55","s2_7","s2_85","pos_x"}));
        // Only the final 2-element list (X, Y) is given; every other list argument is null.
        var floatEffects = new CultureCalendarInfo[] { new CultureCalendarInfo("Component_1_4", null, null, null, null, null, null, new string[]{"X","Y"})};
        // Both the leading string and the second and sixth entries of the trailing list are empty
        // strings.
        table.Add("sp_float_square", new DateTimeFormatter("", floatEffects, null, new string[]{"square_left","","square_left","square_down","square_up","","square_right","square_down","square_up","square_right","square_down","square_up","square_up"}));
        // The wind and flip presets below reuse the triangle preset's trailing list word for word.
        // Their 7-element lists match the diamond's instead.
        var windEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("progressive", new string[]{"left","center","right","top_left","top","top_right","bottom_left"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, new string[]{"height","height","height","height","height","height","height","height","height","height","height","height",""}, null, null, null)};
        table.Add("sp_wind_wipe", new DateTimeFormatter("ppt_w", windEffects, null, new string[]{"right","left","right","bottom","top","bottom","top","right","left","bottom","top","bottom","top"}));
        var flipEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("back", new string[]{"left","center","right","top_left","top","top_right","bottom_left"}, null, new string[]{"width","width","width","width","width","width","width","width","width","width","width","width",""}, new string[]{"height","height","height","height","height","height","height","height","height","height","height","height",""}, null, null, null)};
        table.Add("sp_flip_out", new DateTimeFormatter("ppt_w", flipEffects, null, new string[]{"right","left","right","bottom","top","bottom","top","right","left","bottom","top","bottom","top"}));
        // The 7-element list ends with bottom rather than bottom_left. The first 13-element list
        // switches from width to height after six entries, and the second mirrors it, both ending
        // in an empty string.
        var flashEffects = new CultureCalendarInfo[] { 
            new CultureCalendarInfo("progressive", new string[]{"left","center","right","top_left","top","top_right","bottom"}, null, new string[]{"width","width","width","width","width","width","height","height","height","height","height","height",""}, new string[]{"height","height","height","height","height","height","width","width","width","width","width","width",""}, null, null, null)};
        table.Add("sp_flash_wipe", new DateTimeFormatter("ppt_w", flashEffects, null, new string[]{"right","left","right","up","down","up","left","right","left","down","up","down","down"}));
    }
    /// <summary>
    /// Private, so no instance can be created.
    /// </summary>
    private AnimationPresetTable()
    {
    }
}
