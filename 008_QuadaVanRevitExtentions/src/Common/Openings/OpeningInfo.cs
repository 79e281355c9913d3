using Autodesk.Revit.DB;
using QuadaVan.Revit.Extentions.Common.Openings.Serialization;
using QuadaVan.Geometry;
using QuadaVan.ElementExtentions;
using QuadaVan.Utilities;
using QuadaVan.ElementUtils;
using Autodesk.Revit.UI;

namespace QuadaVan.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Класс, описывающий основную информацию о пробивке
    /// </summary>
    public class OpeningInfo
    {
        /// <summary>
        /// UId элемнта пробивки
        /// </summary>
        public string openingUID;

        /// <summary>
        /// UId элемнта окна, по откуда была сформирована пробивка
        /// </summary>
        public string formOpeningFromUID;

        /// <summary>
        /// UId экземпляра связи
        /// </summary>
        public string linkedInstancesUID;

        /// <summary>
        /// UId элемнта инструмента вырезания пробивки
        /// </summary>
        public string openingCutsUID;


        //дополнительные параметры для случая повторной вставки отверстия в ту же стену!
        /// <summary>
        /// UId сгенерированная новой пробивки
        /// </summary>
        public string newOpeningUID;

        /// <summary>
        /// идентификатор сгенерированной новой пробивки
        /// </summary>
        public int openingID;

        /// <summary>
        /// Set only by the seven-argument constructor; every other constructor leaves it false.
        /// </summary>
        public bool HasWHParam;

        /// <summary>
        /// Stays null until FillOpeningInfo runs, and while it is null every OpeningInfoComparer
        /// check returns false.
        /// </summary>
        public ExtendedOpeningInfo extendedInfo;

        /// <summary>
        /// Leaves every field at its default: null strings, openingID 0, HasWHParam false and no
        /// extendedInfo.
        /// </summary>
        public OpeningInfo() { }

        /// <summary>
        /// Takes the snapshot that OpeningInfoComparer later compares against. Each call replaces
        /// extendedInfo, so a null opening leaves zero sizes, HostId 0, a null HostUID and a null
        /// Position.
        /// </summary>
        public void FillOpeningInfo(Element opening)
        {
            extendedInfo = new ExtendedOpeningInfo();

            if (opening!=null)
            {
                double width = 0;
                double height = 0;
                // CheckDimensions uses the same routine, so stored and current sizes are in the
                // same units and can be compared directly.
                CommonOpening.GetDimensionsApiUnits(opening, ref width, ref height, opening.Document);
                extendedInfo.Width = width;
                extendedInfo.Heigth = height;

                ElementInfoCS elInfo = ElementInfoCS.GetHostData(opening);
                // When no host resolves, HostId stays 0 and HostUID stays null, and CheckHost will
                // report any host found later as changed.
                if(elInfo!=null)
                {
                    if (elInfo.HostElement != null)
                    {
                        extendedInfo.HostId = elInfo.HostElement.Id.IntegerValue;
                        extendedInfo.HostUID = elInfo.HostElement.UniqueId;
                    }
                }

                extendedInfo.Position = new PelreLiaCutPoint(opening.GetLocationPointPoint());
                extendedInfo.TypeID = opening.GetTypeId().IntegerValue;
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="openingUID">UId элемнта пробивки</param>
        /// <param name="elementUID">UId элемнта окна, по откуда была сформирована пробивка</param>
        /// <param name="linkedInstancesUID">UId экземпляра связи</param>
        /// <param name="openingCutsUID">UId элемнта инструмента вырезания пробивки</param>
        /// ///<param name="newOpeningUID">UId сгенерированный новой пробивки</param>
        /// <param name="openingID">идентификатор сгенерированной новой пробивки</param>
        public OpeningInfo(string openingUID, string elementUID, string linkedInstancesUID,
        string openingCutsUID, string newOpeningUID, int openingID, bool hasBuiltinWHParams)
        {
            //добавленные элементы
            this.HasWHParam = hasBuiltinWHParams;

            this.openingUID = openingUID;
            this.formOpeningFromUID = elementUID;
            this.linkedInstancesUID = linkedInstancesUID;
            this.openingCutsUID = openingCutsUID;
            this.newOpeningUID = newOpeningUID;
            this.openingID = openingID;
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="openingUID">UId элемнта пробивки</param>
        /// <param name="elementUID">UId элемнта окна, по откуда была сформирована пробивка</param>
        /// <param name="linkedInstancesUID">UId экземпляра связи</param>
        /// <param name="openingCutsUID">UId элемнта инструмента вырезания пробивки</param>
        public OpeningInfo(string openingUID, string elementUID, string linkedInstancesUID,
        string openingCutsUID)
        {
            // This overload and the three-argument one leave newOpeningUID null, openingID 0,
            // HasWHParam false and extendedInfo null.
            this.openingUID = openingUID;
            this.formOpeningFromUID = elementUID;
            this.linkedInstancesUID = linkedInstancesUID;
            this.openingCutsUID = openingCutsUID;
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="openingUID">UId элемнта пробивки</param>
        /// <param name="elementUID">UId элемнта окна, по откуда была сформирована пробивка</param>
        /// <param name="linkedInstancesUID">UId экземпляра связи</param>
        public OpeningInfo(string openingUID, string elementUID, string linkedInstancesUID)
        {
            this.openingUID = openingUID;
            this.formOpeningFromUID = elementUID;
            this.linkedInstancesUID = linkedInstancesUID;
        }
    }

    /// <summary>
    /// Расширенная информоация для хранения функционала полной перезаписи
    /// </summary>
    public class ExtendedOpeningInfo
    {
        /// <summary>
        /// Holds the snapshot filled by FillOpeningInfo; HostId and TypeID are ElementId integer
        /// values from the host document.
        /// </summary>
        double width;

        public double Width
        {
            get { return width; }
            set { width = value; }
        }
        double heigth;

        public double Heigth
        {
            get { return heigth; }
            set { heigth = value; }
        }
        int hostId;

        public int HostId
        {
            get { return hostId; }
            set { hostId = value; }
        }


        string hostUID;

        public string HostUID
        {
            get { return hostUID; }
            set { hostUID = value; }
        }
        int typeID;



        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        PelreLiaCutPoint position;

        public PelreLiaCutPoint Position
        {
            get { return position; }
            set { position = value; }
        }
    }


    /// <summary>
    /// Each check returns true only when it can read both the element and the snapshot and they
    /// differ; null input, a missing snapshot or any exception counts as unchanged.
    /// </summary>
    public static class OpeningInfoComparer
    {
        public static bool CheckDimensions(Element linkedWindow, OpeningInfo openingInfo)
        {
            try
            {
                if((linkedWindow!=null)&&(openingInfo!=null)&&(openingInfo.extendedInfo!=null))
                {
                    double width = 0;
                    double height = 0;
                    CommonOpening.GetDimensionsApiUnits(linkedWindow, ref width, ref height, linkedWindow.Document);


                    if ((!openingInfo.extendedInfo.Width.IsDoublesEqual(width))||
                        (!openingInfo.extendedInfo.Heigth.IsDoublesEqual(height)))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        public static bool CheckPosition(Element opening, OpeningInfo openingInfo)
        {
            try
            {
                if ((opening != null) && (openingInfo != null) && (openingInfo.extendedInfo != null))
                {
                    var loc = opening.GetLocationPointPoint();

                    // If the snapshot has no Position, GetXYZ throws inside the try and the method
                    // returns false.
                    if (!loc.IsAlmostEqualTo(openingInfo.extendedInfo.Position.GetXYZ()))
                    {
                        return true;
                    }
                }
            }
            catch
            {


            }
            return false;

        }

        public static bool CheckHost(Element opening, OpeningInfo openingInfo)
        {
            try
            {
                if ((opening != null) && (openingInfo != null) && (openingInfo.extendedInfo != null))
                {
                    ElementInfoCS data = ElementInfoCS.GetHostData(opening);
                    if(data!=null)
                    {
                        if(data.HostElement!=null)
                        {
                            // Only the integer id is compared; HostUID is never consulted.
                            if(data.HostElement.Id.IntegerValue != openingInfo.extendedInfo.HostId)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {


            }
            return false;

        }


    }
}
