namespace ClientServerCommon
{
    /// <summary>
    /// One number per packet class; it is the tag of the Base128 length prefix that identifies the
    /// packet's type on the wire (see TypeIdHelper).
    /// </summary>
    public enum PacketTypes
    {
        TrialInfoRequest = 1,
        TrialInfoAnswer = 2,
        NotificationAnswer = 3,
        VersionInfoRequest = 4,
        VersionInfoAnswer = 5,
        VerifySerialRequest = 6,
        VerifySerialAnswer = 7,
        SerialNicknameBindRequest = 8,
        SerialNicknameBindAnswer = 9,
        TableTitleDataRequest = 10,
        TableTitleData = 11,
        LicenseInfoRequest = 12,
        LicenseInfoAnswer = 13
    }
}
