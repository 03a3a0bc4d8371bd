/*
 * Serializable record of install attribution data: status and message, media source, campaign,
 * click and install times, sub-parameters, agency, a bool is_fb flag and ad group, ad set and ad
 * identifiers. Fields are filled by name matching.
 */
using System;

[System.Serializable]
public class AppsFlyerConversionData {
    public string af_status;
    public string af_message;
    public string media_source;
    public string campaign;
    public string clickid;
    public string af_siteid;
    public string af_sub1;
    public string af_sub2;
    public string af_sub3;
    public string af_sub4;
    public string af_sub5;
    public string click_time;
    public string install_time;
    public string agency;
    public bool is_fb;
    public string adgroup;
    public string adgroup_id;
    public string campaign_id;
    public string adset;
    public string adset_id;
    public string ad_id;
}
