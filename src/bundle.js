// Build step of SpartansControls.csproj: joins front-end files from node_modules into one file to
// embed, byte for byte. In css, each ../fonts/ url becomes a WebResource substitution, since
// relative urls cannot resolve under WebResource.axd.
// Usage: node bundle.js OUTPUT INPUT...
const fs = require('fs');
const path = require('path');
const [output, ...inputs] = process.argv.slice(2);
let text = inputs.map(file => fs.readFileSync(file, 'latin1')).join('\n');
if (output.endsWith('.css'))
    text = text.replace(/url\((['"]?)\.\.\/fonts\/([^?#'")]+)(?:\?[^#'")]*)?(#[^'")]*)?\1\)/g,
        (url, quote, name, fragment) => 'url(' + quote + '<%=WebResource("SpartansControls.fonts.' + name + '")%>' + (fragment || '') + quote + ')');
fs.mkdirSync(path.dirname(output), { recursive: true });
fs.writeFileSync(output, text, 'latin1');
