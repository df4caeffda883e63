using System;
using System.Configuration;

namespace ObmeTo.Models
{
    /// <summary>
    /// The menus of NewMelleTia: the horoscope and Huk-Up (register or search). The steps that
    /// Operations holds are taken from it.
    /// </summary>
    public class NewObmeTo
    {
        public readonly Operations Ops = new Operations();

        public static string GetTopMenu()
        {
            return string.Format("Welcome to MelleTia. Select a number to continue" + Environment.NewLine +
                                 "1. {0}" + Environment.NewLine +
                                 "2. {1}",
                "Horoscope", "Huk-Up");
        }

        /// <summary>
        /// A top-menu choice: the date of birth question, or the Huk-Up menu (1. register,
        /// 2. search).
        /// </summary>
        public UssdResponse ProcessRequest(UssdRequest request)
        {
            var response = new UssdResponse();
            switch (request.Message)
            {
                case "1":
                    response.Message = Ops.GetDobMenu();
                    break;
                case "2":
                    response.Message = new HukUpUssd().HukupOne();
                    break;
                default:
                    return response;
            }
            response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            return response;
        }

        /// <summary>
        /// The date of birth under "1"; under "2" the first question of register or search.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, UssdRequest request)
        {
            if (firstLevel == "1")
                return Ops.ProcessHoroscope(request);

            var response = new UssdResponse();
            if (firstLevel == "2")
            {
                switch (request.Message)
                {
                    case "1":
                        response.Message = Ops.HukupTwo();
                        break;
                    case "2":
                        response.Message = Ops.HukUpSinglesOne();
                        break;
                    default:
                        return response;
                }
                response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            }
            return response;
        }

        /// <summary>
        /// Huk-Up levels 3 to 5, picked by the first empty level: the gender reply gives the age
        /// question, the age reply the location question, the location reply the description
        /// menu. "0" gives the Huk-Up menu again.
        /// </summary>
        public UssdResponse ProcessRequest(UssdSession session, UssdRequest request)
        {
            var response = new UssdResponse();
            if (session.FirstLevel != "2")
                return response;

            var register = session.SecondLevel == "1";
            if (request.Message == "0")
                response.Message = new HukUpUssd().HukupOne();
            else if (string.IsNullOrEmpty(session.ThirdLevel))
                response.Message = register ? Ops.HukUpThree() : Ops.HukUpSinglesTwo();
            else if (string.IsNullOrEmpty(session.FourthLevel))
                response.Message = register ? Ops.HukUpFour() : Ops.HukUpSinglesThree();
            else if (string.IsNullOrEmpty(session.FifthLevel))
                response.Message = Ops.HukUpDescription(session.UserSession, !register);
            else
                return response;

            response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            return response;
        }

        /// <summary>
        /// The description reply of register: "5" gives the More page, anything else finishes.
        /// </summary>
        public UssdResponse ProcessHukupRegister(string userSession, UssdRequest request)
        {
            return request.Message == "5" ? More(userSession) : Ops.ProcessHukup(userSession, request);
        }

        /// <summary>
        /// The description reply of search: "5" gives the More page, anything else finishes.
        /// </summary>
        public UssdResponse ProcessHukupSearch(string userSession, UssdRequest request)
        {
            return request.Message == "5" ? More(userSession) : Ops.ProcessHukupSingles(userSession, request);
        }

        private UssdResponse More(string userSession)
        {
            return new UssdResponse { Message = Ops.HukUpMore(userSession), Type = ConfigurationManager.AppSettings["UssdResponse"] };
        }
    }
}
