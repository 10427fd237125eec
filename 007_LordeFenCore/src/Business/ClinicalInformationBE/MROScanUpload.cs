/*
 * Holds an uploaded scan with its title and registration id; Picture, PictureByte and
 * PictureString are separate properties, and nothing here keeps PictureLength in step with either
 * array.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class MROScanUpload
    {
        public int Id { get; set; }
        public int RegistrationId { get; set; }
        public string Title { get; set; }
        public byte[] Picture { get; set; }
        public string PictureString { get; set; }
        public long CreatedUserId { get; set; }
        public int PictureLength { get; set; }
        public byte[] PictureByte { get; set; }
    }
}
