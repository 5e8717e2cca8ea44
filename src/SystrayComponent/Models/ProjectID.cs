/*
 * Gives each project identifier a consecutive integer code from None = 0 to GM5MU1Y = 17, so a
 * cast from any value 0–17 gives a named member.
 */
namespace SystrayComponent.Models {
    public enum ProjectID {
        None = 0,
        GI = 1,
        GJ = 2,
        GK = 3,
        GICN = 4,
        GJCN = 5,
        GK5CN_X = 6,
        GK7CN_S = 7,
        GK7CPCS_GK5CQ7Z = 8,
        PF = 9,
        GK5CP_4X_5X_6X = 10,
        IDP = 11,
        IDY_6Y = 12,
        IDY_7Y = 13,
        PF4MU_PF4MN_PF5MU = 14,
        CML_Gaming = 15,
        GK7NXXR = 16,
        GM5MU1Y = 17
    }
}
