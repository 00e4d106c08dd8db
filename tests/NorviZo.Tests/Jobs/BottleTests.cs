/*
 * Drives the phone through COC-901's bottle work: collecting bottles at a sample point, the bottle
 * checklist, ordering bottles, identifying a container by barcode, and refused barcodes or orders.
 * Results are checked on the phone's screen text, in the server's recorded output, through the
 * server API and in the phone's SQLite store. Each test builds its own Server and Phone, disposed
 * by using, and opens the COC with Coc.Open, so tests share no state. Screen assertions match the
 * indented view-tree text that Phone.Screen returns, so the newlines and spaces in the expected
 * strings matter.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using SQLite;
using Xunit;

namespace NorviZo.Tests.Jobs
{
    public class BottleTests
    {
        [Fact]
        public void CollectBottlesAtASamplePointAndSaveIt()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            phone.Do("tap samplePointsList 0");
            phone.Do("tap collectBottles");
            phone.Do("tap dataList 1");
            phone.Do("type datepicker 2026-12-01");
            phone.Do("type timepicker 07:45");
            phone.Do("tap save_button");
            phone.Do("tap dataList 2 switchBtn");
            phone.Do("type dataList 3 input_editText Oily sheen");
            phone.Do("tap recordLocationButton");
            // With no GPS fix set, recording the location only gives a toast; the gps command then
            // supplies coordinates, so the second tap records -33.86, 151.21.
            Assert.Contains("toast: Location service is not available", phone.Screen());
            phone.Do("gps -33.86 151.21");
            phone.Do("tap recordLocationButton");
            phone.Do("type dataList 5 input_editText Low tide");
            phone.Do("type dataList 7 input_editText B-7");
            var photo = Path.GetTempFileName();
            File.WriteAllText(photo, "photo");
            phone.Do("photo " + photo);
            // These image taps and the remove must leave an item at index 1 and none at index 2,
            // which the details screen assertions below check.
            phone.Do("tap imageList 0 graybox");
            phone.Do("tap imageList 0 graybox");
            phone.Do("tap imageList 2 graybox");
            phone.Do("tap remove");
            phone.Do("tap ActionableView 1 ActionButton");
            var details = phone.Screen();
            Assert.Contains("Lat: -33.86", details);
            Assert.Contains("[1] LinearLayout\n          graybox", details);
            Assert.DoesNotContain("[2] LinearLayout\n          graybox", details);

            phone.Do("tap addBottle");
            // PN000123 is scanned and kept. P5000777 is typed in by hand later and then closed
            // from row 2 of the bottle list, so only PN000123 should reach the server.
            phone.Do("scan PN000123");
            phone.Do("tap dataCollection 0");
            phone.Do("tap lvalertfragmentlist 0");
            Assert.Contains("\"Plastic 125 mL nitric\"", phone.Screen());
            phone.Do("tap button_submit");
            // This container tap adds no barcode; the server counts it as the single
            // unknownCollections entry asserted below.
            phone.Do("tap nonCaldevikContainer");
            phone.Do("tap doneBtn");
            phone.Do("tap enterManually");
            phone.Do("type barcode P5000777");
            phone.Do("tap done");
            phone.Do("tap done");
            phone.Do("tap segmentParent 1");
            phone.Do("tap dataList 2 CloseIcon");
            var bottles = phone.Screen();
            Assert.Contains("PN000123", bottles);
            Assert.DoesNotContain("P5000777", bottles);
            Assert.Contains("Non CALDEVIK Container", bottles);
            phone.Do("tap checklist");
            var checklist = phone.Screen();
            // Each checklist row reads collected over required: the one scanned bottle fills 125
            // mL to 1/1, while 500 mL stays at 0/1.
            Assert.Contains("\"125 mL\"\n      Count TextView \"1/1\"", checklist);
            Assert.Contains("\"500 mL\"\n      Count TextView \"0/1\"", checklist);
            phone.Do("tap done");
            phone.Do("tap done");

            var point = Coc.Get(server, "sampleevent/901")["samplePoints"][0];
            // The phone took the typed date and time as local time, so both sides are compared in
            // UTC.
            Assert.Equal(new DateTime(2026, 12, 1, 7, 45, 0, DateTimeKind.Local).ToUniversalTime(), ((DateTime)point["collectionDate"]).ToUniversalTime());
            Assert.Equal("Oily sheen", (string)point["contamination"]["reason"]);
            Assert.Equal("Low tide", (string)point["additional"]["notes"]);
            Assert.Equal("B-7", (string)point["additional"]["meta"]["fields"][0]["value"]);
            Assert.Equal(-33.86, (double)point["additional"]["coordinate"]["latitude"], 3);
            // Only the scanned barcode remains in bottleCollections, because the hand-entered
            // bottle was closed before saving.
            Assert.Equal(new[] { "PN000123" }, point["bottleCollections"].AsArray().Select(b => (string)b["barcode"]));
            Assert.Equal(1, (int)point["unknownCollections"]);
            Assert.Single(Coc.Get(server, "project/PRJ-0001/sampleevent/901/samplepoint/4001/image")["images"].AsArray());
            // The phone's own SQLite row for COC 901 must also hold the contamination reason
            // inside its serialized _samplePoints JSON.
            using var store = Coc.Store(phone);
            Assert.Contains("\"reason\":\"Oily sheen\"", store.ExecuteScalar<string>("select _samplePoints from SampleEvent where Id = 901"));
        }

        [Fact]
        public void BottleChecklistTotalsTheCocOrTheQuoteAndLeadsToOrdering()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            Coc.Menu(phone, 3);
            var coc = phone.Screen();
            // The checklist first totals the COC (125 mL x1, 500 mL x2, no 250 mL). secondButton
            // then switches to the quote's totals, where 500 mL is x1 and 250 mL appears.
            Assert.Contains("\"125 mL\"\n      count TextView \"x1\"", coc);
            Assert.Contains("\"500 mL\"\n      count TextView \"x2\"", coc);
            Assert.DoesNotContain("250 mL", coc);
            phone.Do("tap secondButton");
            var quote = phone.Screen();
            Assert.Contains("\"500 mL\"\n      count TextView \"x1\"", quote);
            Assert.Contains("\"250 mL\"\n      count TextView \"x1\"", quote);
            phone.Do("tap dataView 8");
            Assert.StartsWith("OrderBottleActivity", phone.Screen());
        }

        [Fact]
        public void OrderBottlesSendsTheOrder()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            Coc.Menu(phone, 3);
            phone.Do("tap dataView 7");
            phone.Do("tap dataList 1 add");
            phone.Do("type dataList 4 input_editText 3");
            phone.Do("type dataList 6 input_editText 1 Wharf Rd");
            phone.Do("type dataList 8 input_editText Leave at gate");
            phone.Do("tap actionButton");

            Assert.Contains("Your bottle order has been sent.", phone.Screen());
            // The captured request body holds the required days as a number, the address and the
            // notes. After one add tap on row 1, it holds quantity 2 for bottle type 2.
            Assert.Contains("\"requiredDays\":3,\"address\":\"1 Wharf Rd\",\"notes\":\"Leave at gate\",\"bottles\":[{\"bottleTypeId\":2,\"quantity\":2}", server.Output);
        }

        [Fact]
        public void IdentifyAContainerSelectsItsSamplePoint()
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            phone.Do("tap samplePointsList 0");
            Coc.Menu(phone, 4);
            // An unknown barcode brings up a can't-be-matched dialog. After ok, P5000042 entered
            // by hand is found at Wharf-2, and locate_btn opens that point with its name field
            // showing Wharf-2.
            phone.Do("scan PN999999");
            Assert.Contains("can't be matched", phone.Screen());
            phone.Do("tap ok");
            phone.Do("tap identifybottlescan_buttonmanual");
            phone.Do("type barcode P5000042");
            phone.Do("tap done");
            Assert.Contains("The container is located at Sample Point Wharf-2", phone.Screen());
            phone.Do("tap locate_btn");

            Assert.Contains("input_editText EditText \"Wharf-2\"", phone.Screen());
        }

        [Theory]
        [InlineData("AB", "Barcode 'AB' is not valid.")]
        [InlineData("P5000042", "Barcode 'P5000042' has already been scanned.")]
        [InlineData("XY1234", "Barcode 'XY1234' can't be matched with a bottle or it's an invalid barcode.")]
        public void ABarcodeIsRefused(string barcode, string message)
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            phone.Do("tap samplePointsList 0");
            phone.Do("tap collectBottles");
            phone.Do("tap addBottle");
            phone.Do("tap enterManually");
            phone.Do("type barcode " + barcode);
            phone.Do("tap done");

            Assert.Contains("toast: " + message, phone.Screen());
        }

        [Theory]
        [InlineData("", "Required days must be provided.")]
        [InlineData("soon", "Required days must be a number.")]
        [InlineData("0", "Required days must be a number greater than 0.")]
        public void AnOrderNeedsItsRequiredDays(string days, string message)
        {
            using var server = new Server();
            using var phone = new Phone(server);
            Coc.Open(phone);
            Coc.Menu(phone, 3);
            phone.Do("tap dataView 7");
            phone.Do("type dataList 4 input_editText " + days);
            phone.Do("tap actionButton");

            Assert.Contains("toast: " + message, phone.Screen());
            // Empty, non-numeric and zero required days are each refused by a toast before
            // sending, so server.Output must hold no bottle-order request.
            Assert.DoesNotContain("bottle-order", server.Output);
        }
    }
}
