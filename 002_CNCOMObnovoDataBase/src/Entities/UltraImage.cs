/*
 * An image entity holding an id, a name and the image's raw bytes; the two-argument constructor
 * leaves ImageContent null until it is set.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class UltraImage : BaseEntity
    {
        private string _imageId;
        private string _imageName;
        private byte[] _imageContent;

        public string ImageId
        {
            get { return _imageId; }
            set { _imageId = value; }
        }

        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        public byte[] ImageContent
        {
            get { return _imageContent; }
            set { _imageContent = value; }
        }

        public UltraImage()
        { }

        public UltraImage(string imageId, string imageName)
        {
            _imageId = imageId;
            _imageName = imageName;
        }
    }
}
